/*
 * Instance adds the VSPanel prefab to the popup tip layer on first use, and OnDestroy clears it.
 * ShowVSPanel puts the opponent on the left and the local player on the right, using the already
 * set role kind to choose which side is Jack, then starts a coroutine. After _showTime seconds the
 * coroutine destroys the panel and passes the original message to the map's ToastRole.
 */
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The face-off shown when the roles are dealt (allocation_role): both players with their
/// sides. When it closes the map announces the player's identity (ToastRole), which carries the
/// message queue on.
/// </summary>
public class MrJack_VSPanelController : MonoBehaviour
{
    public static MrJack_VSPanelController _instance = null;
    public static readonly object _lockHelper = new object();

    //面板停留时间
    public float _showTime = 2f;

    public static MrJack_VSPanelController Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (_lockHelper)
                {
                    if (_instance == null)
                    {
                        GameObject go = MrJack_PanelMainUIController.Instance.AddUI(MrJack_PanelMainUIController.UILayer.L_PopupTip, "VSPanel", 0);
                        _instance = go.GetComponent<MrJack_VSPanelController>();
                    }
                }
            }
            return _instance;
        }
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// data is the allocation_role message; its userid is the Jack player.
    /// </summary>
    public void ShowVSPanel(JsonData data)
    {
        // _roleKind must already hold the local role; if it is Jack, the opponent is shown as
        // police.
        bool iAmJack = MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Jack;

        transform.Find("Left/NickName").GetComponent<Text>().text = MrJack_Map.otherNickName;
        transform.Find("Right/NickName").GetComponent<Text>().text = MrJack_Map.myNickName;
        transform.Find("Left/Role").GetComponent<Text>().text = iAmJack ? MrJack_UIControllerConst.Police_richtxt : MrJack_UIControllerConst.Jack_richtxt;
        transform.Find("Right/Role").GetComponent<Text>().text = iAmJack ? MrJack_UIControllerConst.Jack_richtxt : MrJack_UIControllerConst.Police_richtxt;

        // Both avatars load asynchronously, so the panel may appear before the images do.
        AsyncImageDownload imageDownload = GetComponent<AsyncImageDownload>();
        imageDownload.SetAsyncImage(MrJack_Map.otherIconUrl, transform.Find("Left/Avatar").GetComponent<Image>());
        imageDownload.SetAsyncImage(MrJack_Map.myIconUrl, transform.Find("Right/Avatar").GetComponent<Image>());

        MrJack_PanelMainUIController.Instance.ShowLayer(MrJack_PanelMainUIController.UILayer.L_PopupTip);
        // data is not read here; it is only passed on to ToastRole.
        StartCoroutine(CloseVSPanel(data));
    }

    IEnumerator CloseVSPanel(JsonData data)
    {
        // If the panel is destroyed earlier, the coroutine stops with it and ToastRole is never
        // called.
        yield return new WaitForSeconds(_showTime);
        // Destroy is deferred to the end of the frame, so the next line still runs.
        Destroy(gameObject);
        MrJack_GameDefaultManager.Instance._mapScript.ToastRole(data);
    }
}
