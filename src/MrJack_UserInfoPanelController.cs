/*
 * Instance builds the panel on first use by adding the UserInfoPanel prefab to the popup window
 * layer, and OnDestroy clears the reference so the next access builds a fresh one.
 * ShowUserInfoPanel fills named child objects from a UserModel and shows the popup layer. The
 * close button destroys the panel and hides that layer again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup with a player's record (games played, wins and losses on each side).
/// </summary>
public class MrJack_UserInfoPanelController : MonoBehaviour
{
    public static MrJack_UserInfoPanelController _instance = null;
    public static readonly object _lockHelper = new object();

    public static MrJack_UserInfoPanelController Instance
    {
        get
        {
            if (_instance == null)
            {
                // The second null test inside the lock keeps to one panel when two threads race.
                lock (_lockHelper)
                {
                    if (_instance == null)
                    {
                        GameObject go = MrJack_PanelMainUIController.Instance.AddUI(MrJack_PanelMainUIController.UILayer.L_PopupWindow, "UserInfoPanel", 10);
                        _instance = go.GetComponent<MrJack_UserInfoPanelController>();
                    }
                }
            }
            return _instance;
        }
    }

    void Start()
    {
        // The listener is added once per panel object, since each close destroys the panel.
        transform.Find("CloseBtn").GetComponent<Button>().onClick.AddListener(CloseBtnClick);
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void ShowUserInfoPanel(UserModel userModel)
    {
        // Needs children named NickName, Level, TotalGame, JackRecord, PoliceRecord and Avatar; if
        // one is missing, Find returns null and the GetComponent call throws.
        transform.Find("NickName").GetComponent<Text>().text = userModel.nickname;
        transform.Find("Level").GetComponent<Text>().text = userModel.level.ToString();
        transform.Find("TotalGame").GetComponent<Text>().text = userModel.total_game_number.ToString();
        transform.Find("JackRecord").GetComponent<Text>().text = userModel.win_game_jack + "胜" + userModel.lose_game_jack + "负";
        transform.Find("PoliceRecord").GetComponent<Text>().text = userModel.win_game_police + "胜" + userModel.lose_game_police + "负";
        GetComponent<AsyncImageDownload>().SetAsyncImage(userModel.avatarurl, transform.Find("Avatar").GetComponent<Image>());
        MrJack_PanelMainUIController.Instance.PanelPopupWindow.SetActive(true);
    }

    void CloseBtnClick()
    {
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        // Destroy takes effect at the end of the frame, so the next line still runs and hides the
        // layer.
        Destroy(gameObject);
        MrJack_PanelMainUIController.Instance.PanelPopupWindow.SetActive(false);
    }
}
