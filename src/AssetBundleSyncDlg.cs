/*
 * Progress dialog for AssetBundleLoader: enabling it resets its texts, RefreshProgress shows a
 * hint, a percentage and a bar, and cancel stops the loader and hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class AssetBundleSyncDlg : MonoBehaviour {

    [SerializeField]
    private Text progressText;
    [SerializeField]
    private Text hintText;
    [SerializeField]
    private Image progressBar;

    void OnEnable()
    {
        progressText.text = "<size=50>0.0</size>%";
        hintText.text = "资源下载中...";
    }

    public void OnClick_Cancel()
    {
        AssetBundleLoader.Instance().StopDownload();
        gameObject.SetActive(false);
    }

    public void RefreshProgress(string strHint, float percent)
    {
        hintText.text = strHint;
        if (percent > 0.999f)
        {
            progressText.text = string.Format("<size=50>100</size>%");
        }
        else
        {
            progressText.text = string.Format("<size=50>{0:N1}</size>%", percent * 100);
        }

        // The bar spans 0.1 to 0.9: percent 0 gives 0.1, 0.5 gives 0.5, and 1 gives 0.9.
        progressBar.fillAmount = 0.1f + percent * 0.8f;
    }
}
