/*
 * Settings screen that takes the place of a calling panel while it is open: CreatSetupDlg hides
 * transCall, and OnClick_Return shows it again before destroying the dialog. It keeps the push
 * toggle in step with the value saved under the "push" key and opens the bind, password and
 * invitor dialogs under the pop-window root. On logout it resets local and shared state, then
 * refreshes the main panels.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;
using System.Text.RegularExpressions;

public class SetupDlg : MonoBehaviour
{
	public GameObject pushBtn;
	public GameObject prefabBindMoblie;
	public GameObject prefabChangePassword;
	public GameObject prefabClearCache;
	public GameObject prefabBindInvitor;

    Transform transCall;

    void Start()
	{
        ToggleButtonController controller = pushBtn.GetComponent<ToggleButtonController>();
		// Adds ChangeButtonImage only when no handler is attached, so the image handler is not
		// subscribed twice.
		if (controller._toggleButtonClickCallBack == null) {
			controller._toggleButtonClickCallBack += controller.ChangeButtonImage;
		}
		// A saved 0 means push was turned off, so one simulated click brings a button showing "on"
		// back to off. A missing key leaves the button as it is.
		if (PlayerPrefs.HasKey ("push") && PlayerPrefs.GetInt ("push") == 0 && controller.isOn) {
			controller.ToggleButtonClick ();
		}
        FitiPhoneX();
	}
    void FitiPhoneX()
    {
        if (CommonFunc.IsiPhoneX())
        {
            Transform navigationbar = transform.Find("NavigationBar");
            // The navigation bar is made 158 units tall, and the Setting panel's top edge is moved
            // down by the same amount so it starts below the bar.
            navigationbar.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 158);

            Transform setting = transform.Find("Setting");
            setting.GetComponent<RectTransform>().offsetMax = new Vector2(setting.GetComponent<RectTransform>().offsetMax.x,-158);
        }
    }
    public void OnClick_Return()
	{
        if( transCall )
        {
            transCall.gameObject.SetActive(true);
        }
		GameObject.Destroy(gameObject);
	}

	public void OnClick_Push()
	{
		bool isOn = NetManager.Instance ().userData.pushSetting;
		NetManager.Instance().userData.pushSetting = !isOn;
		// Stores the new state: when push was on it becomes off and 0 is saved, which Start reads
		// back on the next open.
		PlayerPrefs.SetInt ("push", isOn ? 0 : 1);
	}

	public void OnClick_BindMoblie()
	{
		if( !string.IsNullOrEmpty(NetManager.Instance().userData.phonenum) )
		{
            // The pattern keeps the first three and last four of eleven digits, e.g. 12345678901
            // becomes 123****8901.
            CommonFunc.ShowMessage("已绑定手机："+Regex.Replace(NetManager.Instance().userData.phonenum, @"(\d{3})\d{4}(\d{4})", "$1****$2"), 2f, null);
			return;
		}
		if( prefabBindMoblie )
		{
			CreatDlg (prefabBindMoblie);
		}
	}
	public void OnClick_BindInvitor()
	{
		WebSendMessage.Instance ().SendqueryInvitationCodeService ();
	}
	//初始化邀请码DLG
	public void QueryInvitationCodeCallback(JsonData jsData)
	{
		// Response to SendqueryInvitationCodeService: an empty code opens the binding dialog,
		// otherwise the bound code is only displayed.
		string invitationcode = (string)jsData ["invitationcode"];
		if (string.IsNullOrEmpty (invitationcode)) {
			CreatDlg (prefabBindInvitor);
		} else {
			CommonFunc.ShowMessage(string.Format("您的账号已经绑定邀请码：{0}",invitationcode));
		}
	}

	public void OnClick_ChangePassword()
	{
		if( prefabChangePassword )
		{
			CreatDlg (prefabChangePassword);
		}
	}

	public void OnClick_ClearCache()
	{
		Caching.ClearCache ();
        CommonFunc.ShowMessage("缓存已清理", 1, null);
	}

	public void OnClick_QuitTip()
	{
        UIRootManager.Instance.CreatConfirmDlg ("确定要退出账号么？", QuitGame);
	}

	public void QuitGame()
	{
        MainPanelDlg mainPanelDlg = UIRootManager.Instance.transMainPanel.GetComponent<MainPanelDlg>();
        mainPanelDlg.HidePanel(MainPage.PK);
        mainPanelDlg.ExchangePanel(MainPage.Encyclopedia);

        NetManager.Instance ().systemConfigData.isOpenGame = false;
		GameObject.Destroy (this.gameObject);//删除当前窗口
        CommonFunc.DeleteAccountInfo();//删除账号本地记录
        NetManager.Instance().ResetAllClient();

        NetManager.Instance().userData.ResetData();
        FriendData.Instance().ResetFriendData();
        // Keeps only the first loudspeaker record and its room info. With 5 records, index is 4
        // and RemoveRange(1, 4) removes entries 1 to 4. Both lists are trimmed by the same count.
        if (NetManager.Instance().netLoudspeaker.louderRecords.Count > 1)
        {
            int index = NetManager.Instance().netLoudspeaker.louderRecords.Count - 1;
            NetManager.Instance().netLoudspeaker.louderRecords.RemoveRange(1, index);
            NetManager.Instance().netLoudspeaker.roomInfoList.RemoveRange(1, index);
        }

        if (UIRootManager.Instance != null)
        {
            Transform transEnc = UIRootManager.Instance.transMainPanel.Find("UpPanel/Encyclopedia");
            if (transEnc != null)
            {
                transEnc.GetComponent<EncyclopediaDlg>().DelayReloadData();
            }
            Transform transPer = UIRootManager.Instance.transMainPanel.Find("UpPanel/PK");
            if (transPer != null)
            {
                transPer.GetComponent<PKGameDlg>().RefreshPlayerInfo();
            }
        }
	}

	public static void CreatDlg(GameObject prefab)
	{
		GameObject obj;
		obj = GameObject.Instantiate(prefab);
		obj.name = prefab.name;
        obj.transform.SetParent(UIRootManager.Instance.transPopWindow, false);
    }

    public static void CreatSetupDlg(Transform transCall, Transform transParent, GameObject prefab)
    {
        GameObject obj;
        obj = GameObject.Instantiate(prefab);
        obj.name = "SetupDlg";
        obj.GetComponent<SetupDlg>().transCall = transCall;
        obj.transform.SetParent(transParent, false);

        transCall.gameObject.SetActive(false);  
    }
}
