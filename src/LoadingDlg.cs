/*
 * Spinner dialog that turns its image 30 degrees every fifth frame and hides itself after 30
 * seconds, or when it is closed with the show type that opened it.
 */
using UnityEngine;

public class LoadingDlg : MonoBehaviour
{
    public enum ShowType
    {
        eJoinRoom = 1,      // 加载语音时的加载提示
        eNone = 2,// 没有
    }

    private ShowType curShowType = ShowType.eNone;



    public UnityEngine.UI.Image loadingImage;
    RectTransform rectTran;
    int rotateSpeed = 5;

    float loadingWaitTime = 0f;
    int i = 0;

    void Start()
    {
        rectTran = loadingImage.GetComponent<RectTransform>();
    }

    void Update()
    {
        loadingWaitTime += Time.deltaTime;
        if (loadingWaitTime > 30f)
        {
            CloseDlg();
        }
        else
        {
            i += 1;
            // Rotation is counted in frames, not time, so the spin speed follows the frame rate; a
            // larger rotateSpeed turns less often.
            if (i % rotateSpeed == 0)
            {
                rectTran.Rotate(Vector3.forward, 30);
            }
        }
    }

    /// <summary>
    /// eNone never overwrites the stored type. The timeout resets only when Canvas has a direct
    /// child named LoadingDlg, and this method does not activate the object itself.
    /// </summary>
    public void ShowLoadingDlg(ShowType showType)
    {
        if(showType != ShowType.eNone)
        {
            curShowType = showType;
        }

        Transform caTran = GameObject.Find("Canvas").transform;
        if (caTran.Find("LoadingDlg") != null)
        {
            loadingWaitTime = 0f;
        }
       
    }

    /// <summary>
    /// A close for a different type is ignored, so another caller's close cannot hide this one.
    /// </summary>
    public void CloseLoadingDlg(ShowType showType)
    {
        if(curShowType != showType)
        {
            return;
        }
        CloseDlg();
    }

    private void CloseDlg()
    {
        curShowType = ShowType.eNone;

        gameObject.SetActive(false);
    }
}
