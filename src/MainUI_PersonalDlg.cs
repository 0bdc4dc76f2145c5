/*
 * Fills the personal tab from a UserData: avatar, nickname, currencies, title, invite code,
 * worn-item images and a scrolling game list. OnEnable asks the server for the current user's info
 * each time the tab appears. Refresh then fills the header and hands the game array to
 * ShowGameList. The game list is a LoopListView2 that builds rows on demand through
 * OnGetItemByIndex from the stored m_list. Button handlers open dialogs through UIRootManager. The
 * store button records the active main tab in MainPanelDlg.startPage before the Shop scene loads.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SuperScrollView;

public class MainUI_PersonalDlg : ChangeAvatar
{
    [SerializeField] LoopListView2 m_view;
    [SerializeField] GameObject returnBtn;
    /// <summary>
    /// Backing array for the list callback. ShowGameList must assign it before the view asks for
    /// rows.
    /// </summary>
    private UserGameData[] m_list = null;

    void Start()
    {
        FitiPhoneX();
    }

    private void FitiPhoneX()
    {
        // The layout changes apply only when CommonFunc.IsiPhoneX() returns true. The Info area's
        // top edge is set 690 units below its anchor and its bottom edge 20 units below.
        if (CommonFunc.IsiPhoneX())
        {
            Transform trans = transform.Find("NavigationBar");
            trans.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, NumberDefine.phoneXNavigationBarOffset);
            Transform other = transform.Find("Info");
            other.GetComponent<RectTransform>().offsetMax = new Vector2(other.GetComponent<RectTransform>().offsetMax.x, -690f);
            other.GetComponent<RectTransform>().offsetMin = new Vector2(other.GetComponent<RectTransform>().offsetMin.x, -20f);
        }

    }

    void OnEnable()
    {
        // The store, currency and name-edit controls are switched on only when isOpenGame is true.
        // Otherwise they keep their current state.
        if(NetManager.Instance().systemConfigData != null && NetManager.Instance().systemConfigData.isOpenGame)
        {
			Transform parentTrans = transform.Find ("NavigationBar/PersonalData/ImageBG/UserInfo");
			Transform storeBtn = parentTrans.transform.Find ("ButtonStore");
			Transform diamondBg = parentTrans.transform.Find ("ImageDiamondBG");
			Transform goldBg = parentTrans.transform.Find ("ImageGoldBG");
			Transform diamondBtn = parentTrans.transform.Find ("ButtonDiamond");
			Transform goldBtn = parentTrans.transform.Find ("ButtonGold");
			Transform diamondText = parentTrans.transform.Find ("TextDiamond");
			Transform goldText = parentTrans.transform.Find ("TextGold");
			Transform diamondLabel = parentTrans.transform.Find ("LabelDiamond");
			Transform goldLabel = parentTrans.transform.Find ("LabelGold");
			Transform nameBtn = parentTrans.transform.Find ("TextName/Button");

			storeBtn.gameObject.SetActive (true);
			diamondBg.gameObject.SetActive (true);
			goldBg.gameObject.SetActive (true);
			diamondBtn.gameObject.SetActive (true);
			goldBtn.gameObject.SetActive (true);
			diamondText.gameObject.SetActive (true);
			goldText.gameObject.SetActive (true);
			diamondLabel.gameObject.SetActive (true);
			goldLabel.gameObject.SetActive (true);
			nameBtn.gameObject.SetActive (true);

            Transform info = transform.Find("Info");
            info.gameObject.SetActive (true);
        }
        returnBtn.SetActive (false);
		// Sent on every enable, so each time the tab appears it requests fresh data for the
		// current userid.
		WebSendMessage.Instance().SendQueryUserInfoService(NetManager.Instance().userData.userid);
    }

    internal void RefreshNickname(string nickname)
    {
        Transform tran = transform.Find("NavigationBar/PersonalData/ImageBG/UserInfo/TextName");
        tran.GetComponent<Text>().text = nickname;
    }

    internal void RefreshAvatar(string iconurl)
    {
        Transform tran = transform.Find("NavigationBar/PersonalData/ImageBG/UserInfo/Avatar");
        AsyncImageDownload async = tran.GetComponent<AsyncImageDownload>();
        // The downloader is added on first use, so avatars work even when the Avatar object has no
        // AsyncImageDownload yet.
        if(async == null)
        {
            async = tran.gameObject.AddComponent<AsyncImageDownload>();
        }
        async.SetAsyncCircleImage(iconurl, async.transform.GetComponent<CircleImage>());
    }

    internal void Refresh(UserData userData)
    {
		Transform Personal = transform.Find ("NavigationBar/PersonalData/ImageBG");
		// The whole refresh is skipped if the ImageBG container is missing. Every later step
		// depends on that container.
		if (!Personal) {
			return;
		}
		Transform UserInfo = Personal.Find ("UserInfo");
		if (UserInfo) {
			AsyncImageDownload avatar = UserInfo.Find ("Avatar").GetComponent<AsyncImageDownload>();
			if (avatar == null) {
				avatar = UserInfo.Find ("Avatar").gameObject.AddComponent<AsyncImageDownload> ();
			}
			avatar.SetAsyncCircleImage (userData.iconurl, avatar.transform.GetComponent<CircleImage> ());
			UserInfo.Find ("TextName").GetComponent<Text> ().text = userData.nickname;
			UserInfo.Find ("TextCharm").GetComponent<Text> ().text = userData.meili.ToString ();
			UserInfo.Find ("TextDiamond").GetComponent<Text> ().text = userData.diamond.ToString ();
			UserInfo.Find ("TextGold").GetComponent<Text> ().text = userData.gold.ToString ();
			Transform buttonTitle = UserInfo.Find ("ButtonTitle");
			buttonTitle.gameObject.SetActive (true);
			// An empty or null title shows a placeholder text; RefreshTitle uses the same rule.
			if (!string.IsNullOrEmpty (userData.title)) {
				buttonTitle.Find ("Text").GetComponent<Text> ().text = userData.title;
			} else {
				buttonTitle.Find ("Text").GetComponent<Text> ().text = "未获得称号";
			}
		}
		Transform inviteCode = transform.Find ("NavigationBar/PersonalData/Text");
		if (inviteCode != null) {
			inviteCode.GetComponent<Text> ().text = string.Format ("邀请码：{0}",NetManager.Instance ().userData.promotioncode);
		}

		// ImageBG's first two children are not item slots. Children from index 2 onward are
		// worn-item image slots, so the slot count is childCount - 2.
		if (userData.wearedUrlList.Count != 0) {
			// With at least as many URLs as slots, every slot is reused and extra slots are cloned
			// from ImageModel. For example, 5 children give 3 slots: with 4 URLs, children 2–4 are
			// reused and one clone is added. Each clone raises childCount, so the check on later
			// indices keeps cloning.
			if (userData.wearedUrlList.Count >= Personal.childCount - 2) {
				for (int i = 0; i < userData.wearedUrlList.Count; i++) {
					GameObject go;
					if (i < Personal.childCount - 2) {
						go = Personal.GetChild (i + 2).gameObject;
					}  else {
						GameObject imageModel = Personal.Find ("ImageModel").gameObject;
						go = UnityEngine.Object.Instantiate<GameObject> (imageModel, imageModel.transform.position, Quaternion.identity, Personal);
					}
					if (!go.activeSelf) {
						go.SetActive(true);
					}
					go.GetComponent<AsyncImageDownload> ().SetAsyncImage (userData.wearedUrlList[i], go.GetComponent<Image>());
				}
			} else {
				// With fewer URLs than slots, the first Count slots show images and the rest are
				// hidden. For example, 3 slots and 1 URL show child 2 and hide children 3 and 4.
				for (int i = 0; i < Personal.childCount - 2; i++) {
					GameObject go = Personal.GetChild (i + 2).gameObject;
					if (i < userData.wearedUrlList.Count) {
						if (!go.activeSelf) {
							go.SetActive(true);
						}
						go.GetComponent<AsyncImageDownload> ().SetAsyncImage (userData.wearedUrlList[i], go.GetComponent<Image>());
					} else {
						if (go.activeSelf) {
							go.SetActive(false);
						}
					}
				}
			}
		} else {
			if (Personal.childCount > 2) {
				// With no worn items, every slot after index 2 is destroyed. Child 2 is only
				// hidden, so one slot remains. Destroy takes effect at the end of the frame, so
				// childCount does not change inside this loop.
				for (int i = Personal.childCount-1; i > 2; i--) {
					UnityEngine.Object.Destroy (Personal.GetChild(i).gameObject);
				}
				Personal.GetChild (2).gameObject.SetActive (false);
			}
		}

        this.ShowGameList(userData.gamedataList.ToArray());
    }

    public void ShowGameList(UserGameData[] gameDatas)
    {
        m_list = gameDatas;
        // An empty array sets the count to 0 without calling InitListView.
        if (m_list.Length == 0)
        {
            m_view.SetListItemCount(0, false);
            m_view.RefreshAllShownItem();
            return;
        }
        // Once the view is initialised, only the item count changes. Passing false keeps the
        // current scroll position, and the refresh redraws the visible rows.
        if (m_view.mListViewInited == true)
        {
            m_view.SetListItemCount(m_list.Length, false);
            m_view.RefreshAllShownItem();
        }
        else
        {
            m_view.InitListView(m_list.Length, OnGetItemByIndex);
        }

    }

    LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
    {
        // Any index outside m_list, or a null entry, returns null, so the view gets no row for it.
        if (index < 0 || index > m_list.Length - 1)
        {
            return null;
        }

        LoopListViewItem2 item = null;
        int itemPrefabIndex = index;
        UserGameData itemData = m_list[itemPrefabIndex];
        if (itemData == null)
        {
            return null;
        }
        // Each row comes from the view's "GameItem" prefab and is filled by GameItem.Refresh with
        // its data and index.
        item = listView.NewListViewItem("GameItem");
        GameItem itemScript = item.GetComponent<GameItem>();
        if (item.IsInitHandlerCalled == false)
        {
            item.IsInitHandlerCalled = true;
        }
        itemScript.Refresh(itemData, itemPrefabIndex);
        return item;
    }

    public void Onclick_UpdateNickName()
    {
        UIRootManager.Instance.CreatUpdateNickName();
    }

    public void Onclick_Setting()
    {
        UIRootManager.Instance.CreatSetup(transform);
    }
    public void Onclick_Return()
    {
        // Return switches the main screen to tab index 2, the PK page.
        UIRootManager.Instance.transMainPanel.GetComponent<MainPanelDlg>().ShowBottomBtnByIndex(2);
    }
    public void Onclick_CreatChooseAlbumCamera()
    {
        ChangeAvatarRequest();
    }

    public void Onclick_ChangeTitle()
    {
        UIRootManager.Instance.CreatSetTitle();
    }
	// 主界面 个人
	public void Onclick_AddDiamond()
	{
		CommonFunc.ShowChargeDlg ();
	}
	// 主界面 个人
	public void Onclick_AddGold()
	{
		CommonFunc.ShowExchangeDiamondDlg ();
	}

	public void Onclick_Store()
	{
        ShopDlg.callScene = CallScene.Login;
        // The current main tab is stored so that MainPanelDlg.Init reopens it after the Shop
        // scene. Init forces Encyclopedia instead when isOpenGame is false.
        MainPanelDlg.startPage = UIRootManager.Instance.GetActivePanel();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Shop");
    }

	public void Onclick_Share()
	{
        AudioManager.Instance().PlayBtnClick();
        // A scene object named GlobalListener must exist, or this lookup throws.
        GlobalListener globalListener = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
        globalListener.ShareSDK_Invite(true);
    }

    public void Onclick_Copy()
    {
        string promotionCode = NetManager.Instance().userData.promotioncode;
        // A null invite code copies nothing and shows no message.
        if (promotionCode != null)
        {
            CommonFunc.CopyToClipboard(promotionCode);
			CommonFunc.ShowMessage("复制成功", 0);
        }
	}

    private void OnDisable()
    {
        Transform content = transform.Find("Info/ScrollRect/Viewport/Content");
        // Only active AsyncImageDownload components under the Info list content are found.
        // Stopping their coroutines ends their downloads while the tab is hidden.
        AsyncImageDownload[] asyncs = content.GetComponentsInChildren<AsyncImageDownload>();
        foreach(AsyncImageDownload ti in asyncs)
        {
            ti.StopAllCoroutines();
        }
    }
    public void RefreshTitle()
    {
        // Uses the title held in NetManager's userData rather than a UserData argument.
        Transform buttonTitle = transform.Find("NavigationBar/PersonalData/ImageBG/UserInfo/ButtonTitle/Text");
        string title = NetManager.Instance().userData.title;
        if (!string.IsNullOrEmpty(title))
        {
            buttonTitle.GetComponent<Text>().text = title;
        }
        else
        {
            buttonTitle.GetComponent<Text>().text = "未获得称号";
        }
    }
}
