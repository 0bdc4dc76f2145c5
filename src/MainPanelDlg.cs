/*
 * Drives the main screen's tab bar: each bottom button selects one child of UpPanel by index and
 * swaps the button sprites. Indices come from casting MainPage values, so the children of both
 * panels must be ordered to match that enum. Awake builds the first view from the static
 * startPage. Other screens set startPage before a scene load, so the main screen reopens on that
 * tab. The Gang and Personal tabs require a logged-in user: with userid -1, a login dialog is
 * created instead of switching tabs. Selecting PK also slides in a match button, which starts a
 * room check on the server.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using SuperScrollView;

public class MainPanelDlg : MonoBehaviour 
{
    [SerializeField] Transform BottomPanel;
	[SerializeField] Transform UpPanel;
	[SerializeField] Sprite baikeOn;
	[SerializeField] Sprite baikeOff;
	[SerializeField] Sprite infoOn;
	[SerializeField] Sprite infoOff;
	[SerializeField] Sprite pkOn;
	[SerializeField] Sprite pkOff;
	public Sprite friendOn;
	public Sprite friendOff;
	[SerializeField] Sprite personalOn;
	[SerializeField] Sprite personalOff;
	[SerializeField] GameObject goMatchDlg;
	
	/// <summary>
	/// Static, so the last recorded tab survives scene loads. OnClick_BottomBtn updates it before
	/// and after every switch.
	/// </summary>
	internal static MainPage shown = MainPage.PK;
	/// <summary>
	/// Tab opened by Init. It is static so another screen can set it before loading a scene; for
	/// example, the personal screen's store button does this before loading the Shop scene.
	/// </summary>
	internal static MainPage startPage = MainPage.PK;

	void Awake()
	{
        // The update dialog is created only when the server config carries updateInfo and the app
        // is not running as an iPhone player.
        if (NetManager.Instance().systemConfigData != null && NetManager.Instance().systemConfigData.updateInfo != null &&
        Application.platform != RuntimePlatform.IPhonePlayer)
        {
            UIRootManager.Instance.CreatUpdate();
        }
	GlobalListener.CheckClipboardText();
    Init();
	}

	void Init()
	{
		// When the config says isOpenGame is false, both statics are forced to Encyclopedia,
		// overriding any startPage another screen stored.
		if (NetManager.Instance().systemConfigData != null && !NetManager.Instance().systemConfigData.isOpenGame)
		{
			startPage = MainPage.Encyclopedia;
			shown = MainPage.Encyclopedia;
		}
        // Init stops if either panel is empty or their child counts differ. Without this, an index
        // taken from one panel could point outside the other.
        if ((BottomPanel.childCount == 0) || (UpPanel.childCount == 0))
        {
            return;
        }

        if (BottomPanel.childCount != UpPanel.childCount)
            return;

		if (NetManager.Instance().systemConfigData != null && !NetManager.Instance().systemConfigData.isOpenGame)
		{
			HidePanel(MainPage.PK);
		} else
		{
			ShowPanel(MainPage.PK);
		}
        // Runs last, so the PK button's visibility is settled before the start tab is drawn.
        ExchangePanel(startPage);
    }

	void Start()
	{
        if (WebManager.Instance().IsAutoLoginSuccess)
        {
            // The flag is cleared before SetupModules runs, so a later Start on this screen does
            // not repeat it for the same login.
            WebManager.Instance().IsAutoLoginSuccess = false;
			Transform parentTrans = UIRootManager.Instance.transReUseUI;
			if (parentTrans != null)
			{
				Transform login = parentTrans.transform.Find("Login");
				if (login != null)
				{
					login.GetComponent<LoginDlg>().SetupModules();
				}
			}
        }

    }

    /// <summary>
    /// 点击底部按钮
    /// </summary>
    /// <param name="index">Index.</param>
    public void OnClick_BottomBtn(int index)
	{
		// Before anything changes, shown is set to the active UpPanel child. If several children
		// are active, the highest index wins. If the login check below returns early, shown still
		// names the visible tab.
		for (int i = 0; i < UpPanel.childCount; i++)
		{
			if (UpPanel.GetChild(i).gameObject.activeSelf)
			{
				shown = (MainPage)i;
			}
		}
        if ((index == (int)MainPage.Personal) && (NetManager.Instance().userData.userid == -1))
        {
            SendRequest(MainPage.Personal);
            return;
        }

        // 跳转到好友界面
        if (index == (int)MainPage.Gang)
        {
            if (NetManager.Instance().userData.userid == -1)
            {
                SendRequest(MainPage.Gang);
                return;
            }
            NetManager.Instance().userData.isGangToFriend = true;
            WebSendMessage.Instance().SendGangsdkGetChatListRequest();
        }

		// This line is reached only when login is not required or the user is logged in.
		shown =  (MainPage)index;

		ShowBottomBtnByIndex (index);
	}

	public void ShowBottomBtnByIndex(int index)
	{
		// The bottom bar is found by name here, not through the BottomPanel field. Child indices
		// 0–4 map to the encyclopedia, info, PK, friend and personal buttons.
		Transform bottomPanel = transform.Find("BottomPanel");
		bottomPanel.GetChild (0).GetChild (0).GetComponent<Image> ().sprite = index == 0 ? baikeOn : baikeOff;
		bottomPanel.GetChild (1).GetChild (0).GetComponent<Image> ().sprite = index == 1 ? infoOn : infoOff;
		bottomPanel.GetChild (2).GetChild (0).GetComponent<Image> ().sprite = index == 2 ? pkOn : pkOff;
		bottomPanel.GetChild (4).GetChild (0).GetComponent<Image> ().sprite = index == 4 ? personalOn : personalOff;


		for (int i = 0; i < UpPanel.childCount; i++) {
			UpPanel.GetChild (i).gameObject.SetActive (i == index);
		}
		// Tab 3 also needs its first child toggled, since activating the tab alone would not
		// change that child.
		UpPanel.GetChild (3).GetChild(0).gameObject.SetActive (index == 3);
		bottomPanel.GetChild (3).GetChild (0).GetComponent<Image> ().sprite = index == 3 ? friendOn : friendOff;

		GameObject goMatch = bottomPanel.GetChild(2).GetChild(1).gameObject;
		if (index == 2)
		{
			// The slide plays only when the match button was hidden, so clicking PK again while it
			// shows does not replay it. DOKill stops any running tween before the button jumps to
			// y 150 and moves to y 4 over 0.3 seconds.
			if (!goMatch.activeSelf)
			{
				goMatch.SetActive(true);
                goMatch.transform.DOKill();
				goMatch.transform.localPosition = new Vector3(0, 150, 0);
				goMatch.transform.DOLocalMoveY(4, 0.3f);
			}
		} else
		{
			goMatch.SetActive(false);
		}
	}
	

	public void SendRequest(MainPage toPage)
	{
		// Only Gang and Personal act: each opens a login dialog under its own UpPanel child when
		// userid is -1. The other pages fall through with no effect.
		switch (toPage) {
		case MainPage.Encyclopedia:
			break;
		case MainPage.Info:
			break;
		case MainPage.PK:
			break;
		case MainPage.Gang:
		{
			if (NetManager.Instance().userData.userid == -1)
			{
				UIRootManager.Instance.CreatLogin(transform.Find("UpPanel/Gang"));
			}
			break;
		}
		case MainPage.Personal:
		{
			if (NetManager.Instance().userData.userid == -1)
			{
				UIRootManager.Instance.CreatLogin(transform.Find("UpPanel/Personal"));
			}
			break;
		}
		}
	}

	public void Onclick_SearchBtn()
	{
		if (UpPanel.Find ("Encyclopedia").gameObject.activeSelf)
		{
			// Search mode 1 is used while the Encyclopedia tab is visible; every other tab uses
			// mode 2.
			UIRootManager.Instance.CreatSearchDlg (1);
		} else
		{
			UIRootManager.Instance.CreatSearchDlg (2);
		}
	}

	public void OnClick_Match()
	{

		if (NetManager.Instance().userData.userid == -1)
		{
			// The login dialog is created under the Encyclopedia panel, and that panel is then
			// hidden.
			Transform tran = UIRootManager.Instance.transMainPanel.Find("UpPanel/Encyclopedia");
			UIRootManager.Instance.CreatLogin(tran);
			tran.gameObject.SetActive (false);
		} else
		{
            // Set before the room check is sent, so the flag is already true when the server's
            // reply is handled.
            btnMatchClick = true;
            WebSendMessage.Instance().SendCheckUserInRoomService();
        }
		
	}
    public bool btnMatchClick = false;

    public void ShowMatchDlg()
    {
        goMatchDlg.SetActive(true);
    } 

	internal void ExchangePanel(MainPage showPage)
	{
        ShowBottomBtnByIndex((int)showPage);
	}

	internal void ShowUpPanelChild(MainPage shown1)
	{
		UpPanel.GetChild ((int)shown1).gameObject.SetActive(true);
	}

	internal void HidePanel(MainPage shown1)
	{
		BottomPanel.GetChild((int)shown1).gameObject.SetActive(false);
	}

	internal void ShowPanel(MainPage shown1)
	{
		BottomPanel.GetChild((int)shown1).gameObject.SetActive(true);
	}

    private void OnDestroy()
    {
		// Destroying this screen also destroys the SG.ResourceManager object immediately.
		CanvasController.DestoryObjImmediate(SG.ResourceManager.Instance.gameObject);
    }
}
