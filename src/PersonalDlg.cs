/*
 * Own-profile page in the hall: it shows the player's stats, toggles music and sound, changes the
 * nickname, opens gold and diamond purchases and starts an avatar change. OnEnable asks the server
 * for the user's info, and Refresh writes NetManager.Instance().userData into the userData text
 * slots. A picked avatar image arrives by one of three paths: the CreatUpdataAvatar override, a
 * base64 callback or an Android texture callback. Each path opens the ChangeHead dialog with the
 * image and its diamond cost, which is 0 for VIP players. Music and audio choices are saved in
 * PlayerPrefs and restored in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PersonalDlg : ChangeAvatar
{
    /// <summary>
    /// Text slots filled by index: 0 nickname, 1 exp, 2 meili, 3 gold, 4 diamond, 5 standings, 6
    /// wins, 7 total bouts, 8 score, 9 escape rate, 10 level and 11 title. At least 12 entries are
    /// therefore needed.
    /// </summary>
    [SerializeField]
    private Text[] userData;

    [SerializeField]
    private RectangleImage userHead;
    [SerializeField]
    private Image userAvator;

    [SerializeField]
    private GameObject musicBtn;
    [SerializeField]
    private GameObject AudioBtn;

    void OnEnable()
    {
        WebSendMessage.Instance().SendQueryUserInfoService(NetManager.Instance().userData.userid);
    }

    public void OnClick_Return()
    {
        AudioManager.Instance().PlayBtnClick();

        // The bottom bar is switched to the main page before this page hides.
        Transform canvas = GameObject.Find("Canvas").transform;

        Transform bottom = canvas.Find("HallBottom");
        bottom.GetComponent<HallBottomDlg>().OnClick_Main();

        Transform personal = canvas.Find("Personal");
        personal.gameObject.SetActive(false);
    }

    public void OnClick_Title()
    {
        AudioManager.Instance().PlayBtnClick();

        Transform canvas = GameObject.Find("Canvas").transform;
        Transform titleOption = canvas.Find("TitleOption");
        titleOption.gameObject.SetActive(true);
    }

    public void OnClick_Music()
    {
        AudioManager.Instance().PlayBtnClick();

        // The saved value is the new state: when music was on, it becomes off and 0 is saved.
        bool musicSwitcher = NetManager.Instance().userData.musicSwitcher;
        NetManager.Instance().userData.musicSwitcher = !musicSwitcher;

        PlayerPrefs.SetInt("music", musicSwitcher ? 0 : 1);
    }

    public void OnClick_Audio()
    {
        AudioManager.Instance().PlayBtnClick();

        // Saved the same way as music, so the value written is the new audio state.
        bool audioSwitcher = NetManager.Instance().userData.audioSwitcher;
        NetManager.Instance().userData.audioSwitcher = !audioSwitcher;

        PlayerPrefs.SetInt("audio", audioSwitcher ? 0 : 1);
    }

    public void OnClick_ChangeName()
    {
        AudioManager.Instance().PlayBtnClick();

        Transform nickname = GameObject.Find("Canvas/Personal/Nickname").transform;
        nickname.gameObject.SetActive(true);
    }

    public void OnClick_ConfirmNickname()
    {
        AudioManager.Instance().PlayBtnClick();

        Transform nickname_trans = GameObject.Find("Canvas/Personal/Nickname").transform;
        // ModifyNickName reads this same input field again when it applies the name locally.
        string strNickname = nickname_trans.Find("ImageBG/InputField").GetComponent<InputField>().text;
        WebSendMessage.Instance().SendModifyNicknameService(strNickname);
    }

    public void OnClick_CloseNickname()
    {
        AudioManager.Instance().PlayBtnClick();

        Transform nickname = GameObject.Find("Canvas/Personal/Nickname").transform;
        InputField inputField = nickname.Find("ImageBG/InputField").GetComponent<InputField>();
        // Clearing the field means the next opening starts empty.
        inputField.text = string.Empty;
        nickname.gameObject.SetActive(false);
    }

    public void OnClick_AddGold()
    {
        AudioManager.Instance().PlayBtnClick();

        Transform nickname = transform.Find("StoneExchangeGoldDlg");
        //兑换窗口关闭或兑换成功后会删除自己，再次打开时重新创建
        if (nickname == null)
        {
            // Instantiate names the copy with a (Clone) suffix, so the name is reset to match the
            // Find above. Parenting with false keeps the prefab's local layout values.
            nickname = Instantiate(Resources.Load<GameObject>("Prefabs/UI/StoneExchangeGoldDlg")).transform;
            nickname.name = "StoneExchangeGoldDlg";
            nickname.SetParent(transform, false);
        }
        nickname.gameObject.SetActive(true);
    }

    public void OnClick_AddDiamond()
    {
        AudioManager.Instance().PlayBtnClick();

        CommonFunc.ShowChargeDlg();
    }

    public void OnClick_CloseAddDiamond()
    {
        Transform charge = transform.Find("ImageCharge");
        charge.gameObject.SetActive(false);
    }

    public void OnClick_CloseTip()
    {
        Transform tip = transform.Find("ImageTip");
        tip.gameObject.SetActive(false);
    }

    public void OnClick_RecordInfo()
    {
        AudioManager.Instance().PlayBtnClick();

        Transform canvas = GameObject.Find("Canvas").transform;

        Transform personal = canvas.Find("Personal");
        personal.gameObject.SetActive(false);

        Transform personalRecord = canvas.Find("RecordInfo");
        personalRecord.gameObject.SetActive(true);
    }

    //点击头像跳转更改头像对话框
    public void OnClick_Head()
    {
        ChangeAvatarRequest();
    }

    internal override void CreatUpdataAvatar(Texture2D texture2D)
    {
        if (null != texture2D)
        {
            GameObject headObj = transform.Find("ChangeHead").gameObject;
            headObj.SetActive(true);
            int cost = NetManager.Instance().systemConfigData.changeIconCost;
            AvatarChangeDlg changeAvatarDlg = headObj.GetComponent<AvatarChangeDlg>();
            // VIP players see a cost of 0; everyone else sees changeIconCost from the system
            // config.
            if (NetManager.Instance().userData.isvip)
            {
                changeAvatarDlg.diamondCost.GetComponent<Text>().text = string.Format("修改头像需消耗 {0} \n确认修改", 0);
            }
            else
            {
                changeAvatarDlg.diamondCost.GetComponent<Text>().text = string.Format("修改头像需消耗 {0} \n确认修改", cost.ToString());
            }
            // The picked texture is stored on AvatarChangeDlg next to the shown cost.
            changeAvatarDlg.texture2D = texture2D;
        }
        else
        {
            Debug.LogError("照片读取异常");
        }
    }

    void Start()
    {
        ToggleButtonController musicToggler = musicBtn.GetComponent<ToggleButtonController>();
        ToggleButtonController audioToggler = AudioBtn.GetComponent<ToggleButtonController>();
        //音乐和音效开关
        if(musicToggler._toggleButtonClickCallBack == null)
            musicToggler._toggleButtonClickCallBack += musicToggler.ChangeButtonImage;
        if (audioToggler._toggleButtonClickCallBack == null)
            audioToggler._toggleButtonClickCallBack += audioToggler.ChangeButtonImage;

        // Only a saved off state is applied: if music was saved as 0 and the toggle shows on, one
        // click flips it. A saved 1 changes nothing.
        if (PlayerPrefs.HasKey("music"))
        {
            bool bMusic = PlayerPrefs.GetInt("music") == 0 ? false : true;
            if (!bMusic && musicToggler.isOn)
                musicToggler.ToggleButtonClick();
        }

        if (PlayerPrefs.HasKey("audio"))
        {
            bool bAudio = PlayerPrefs.GetInt("audio") == 0 ? false : true;
            if (!bAudio && audioToggler.isOn)
                audioToggler.ToggleButtonClick();
        }

        RefreshGameName();
    }

    public void Refresh()
    {
        UserData curUserData = NetManager.Instance().userData;

        userHead.cornerSize = 0.5f;
        userHead.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(curUserData.iconurl, userHead);
        
        // With no worn items, the avatar image keeps whatever it showed before.
        if (curUserData.wearedUrlList.Count > 0)
        {
            string strAvatarUrl = curUserData.wearedUrlList[0];
            userAvator.GetComponent<AsyncImageDownload>().SetAsyncImage(strAvatarUrl, userAvator);
        }

        userData[0].text = curUserData.nickname;
        userData[2].text = curUserData.meili.ToString();
        userData[3].text = curUserData.gold.ToString();
        userData[4].text = curUserData.diamond.ToString();
        RefreshTitle();
        
        UserGameData userGameData = curUserData.GetCurUserGameData();
        // Without current game data, slots 1 and 5 to 10 keep their earlier text.
        if (null == userGameData)
            return;

        userData[1].text = userGameData.exp.ToString();
        userData[5].text = userGameData.standings.ToString();
        userData[6].text = userGameData.winbout.ToString();
        userData[7].text = userGameData.totalbout.ToString();
        userData[8].text = userGameData.score.ToString();

        // Integer percentage: 3 escapes in 40 bouts give 300 / 40 = 7, shown as "7%". Zero bouts
        // show "0%" instead of dividing by zero.
        userData[9].text = (userGameData.totalbout == 0 ? 0 : userGameData.escapebout * 100 / userGameData.totalbout) + "%";
        userData[10].text = string.Format("Lv:{0}", userGameData.level.ToString());
    }

    public void RefreshTitle()
    {
        UserData curUserData = NetManager.Instance().userData;

        // An empty or null title shows 无 (none) in slot 11.
        if (string.IsNullOrEmpty(curUserData.title))
        {
            userData[11].text = "无";
        }
        else
        {
            userData[11].text = curUserData.title;
        }
    }

    public void ModifyNickName()
    {
        Transform nickname = GameObject.Find("Canvas/Personal/Nickname").transform;
        string strNickname = nickname.Find("ImageBG/InputField").GetComponent<InputField>().text;

        // Copies the input field's text into userData and the name slot, then hides the nickname
        // panel.
        NetManager.Instance().userData.nickname = strNickname;
        userData[0].text = strNickname;
        nickname.gameObject.SetActive(false);
    }

    public void RefreshAvatar(string iconurl)
    {
        userHead.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(iconurl, userHead);
    }

    //设置游戏标题
    private void RefreshGameName()
    {
        // The title sprite for the current gameid comes from the GameTitleCache under the root
        // Canvas. Without that cache, the title image is left unchanged.
        GameObject gameTitleCache = GameObject.Find("/Canvas/GameTitleCache");
        if (null != gameTitleCache)
        {
            Sprite gameTitleSprite = gameTitleCache.GetComponent<GameTitleCache>().GetGameTitle(NetManager.Instance().userData.gameid);
            Transform titleImage = transform.Find("Top/ImageTitle");
            titleImage.GetComponent<Image>().sprite = gameTitleSprite;
        }
    }

    private void Callback_PickImage_With_Base64(string base64)
    {
        // After decoding the base64 image, it runs the same steps as CreatUpdataAvatar. An empty
        // string only logs an error.
        if (!string.IsNullOrEmpty(base64))
        {
            Texture2D texture2D = CommonFunc.Base64StringToTexture2D(base64);
            GameObject headObj = transform.Find("ChangeHead").gameObject;
            headObj.SetActive(true);
            int cost = NetManager.Instance().systemConfigData.changeIconCost;
            AvatarChangeDlg changeAvatarDlg = headObj.GetComponent<AvatarChangeDlg>();
            if (NetManager.Instance().userData.isvip)
            {
                changeAvatarDlg.diamondCost.GetComponent<Text>().text = string.Format("修改头像需消耗 {0} \n确认修改", 0);
            }
            else
            {
                changeAvatarDlg.diamondCost.GetComponent<Text>().text = string.Format("修改头像需消耗 {0} \n确认修改", cost.ToString());
            }
            changeAvatarDlg.texture2D = texture2D;
        }
        else
        {
            Debug.LogError("照片读取异常");
        }
    }

    //安卓平台选择图片后的回调
    private void AndroidCallBack_PickImage_With_Texture(Texture2D texture2D)
    {
        if (null != texture2D)
        {
            //头像最多压缩到200宽或者高
            int width = texture2D.width;
            int height = texture2D.height;
            int maxPixel = 200;
            int tempWidth = 0;
            int tempHeight = 0;
            if (width <= maxPixel && height <= maxPixel)
            {
                if (height > width)
                {
                    tempHeight = maxPixel;
                    tempWidth = (width * maxPixel) / height;
                }
                else
                {
                    tempWidth = maxPixel;
                    tempHeight = (height * maxPixel) / width;
                }
            }
            else
            {
                if (height > width)
                {
                    tempHeight = maxPixel;
                    tempWidth = (width * maxPixel) / height;
                }
                else
                {
                    tempWidth = maxPixel;
                    tempHeight = (height * maxPixel) / width;
                }
            }
            // The computed size is passed to TextureUtility.ScaleBilinear with this texture
            // object, which is then handed to the ChangeHead dialog.
            TextureUtility.ScaleBilinear(texture2D, tempWidth, tempHeight);

            GameObject headObj = transform.Find("ChangeHead").gameObject;
            headObj.SetActive(true);
            int cost = NetManager.Instance().systemConfigData.changeIconCost;
            AvatarChangeDlg changeAvatarDlg = headObj.GetComponent<AvatarChangeDlg>();
            if (NetManager.Instance().userData.isvip)
            {
                changeAvatarDlg.diamondCost.GetComponent<Text>().text = string.Format("修改头像需消耗 {0} \n确认修改", 0);
            }
            else
            {
                changeAvatarDlg.diamondCost.GetComponent<Text>().text = string.Format("修改头像需消耗 {0} \n确认修改", cost.ToString());
            }
            changeAvatarDlg.texture2D = texture2D;
        }
        else
        {
            Debug.LogError("照片读取异常");
        }
    }
}
