/*
 * Drives a create-room dialog: it builds groups of option buttons for team mode, game mode, player
 * count, round time and bounty, keeps the chosen values in fields, and sends them to the server in
 * OnClick_Create. Awake loads the available counts, times and game modes once. OnEnable resets the
 * selection, rebuilds every group, then shrinks the background by the rows left unused. Each
 * OnClick_Toggle handler stores a value and repaints its group through ChangeBtnStatus. In every
 * group the last child is never treated as an option, since each loop stops at childCount - 1.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CreateRoomDlg : MonoBehaviour
{
    [SerializeField]
    private GameObject goRoomMode = null;
    [SerializeField]
    private GameObject goGameMode = null;
    [SerializeField]
    private GameObject goBountyMode = null;
    [SerializeField]
    private GameObject goNum = null;
    [SerializeField]
    private GameObject goTime = null;
    [SerializeField]
    private GameObject imageDiamond = null;

    [Space]
    [SerializeField]
    private UnityEngine.UI.InputField inputName = null;
    [SerializeField]
    private UnityEngine.UI.InputField inputPWD = null;

    [Space]
    [SerializeField]
    // 创建房间消耗
    private Text textCost = null;
    [SerializeField]
    // 创建房间消耗
    private Text textDiamond = null;
    [SerializeField]
    private Sprite spriteEmptyDot = null;
    [SerializeField]
    private Sprite spriteSelectDot = null;

    /// <summary>
    /// Starts at 45 seconds, is overwritten by ref in Awake and is restored from defaultRoundTime
    /// on each OnEnable; it holds the seconds value that is sent, not a button index.
    /// </summary>
    private int roundTime = 45;
    private int defaultRoundTime;
    private int maxMemberCount;
    /// <summary>
    /// Holds the minimum and maximum player count; InitNumList sorts it so element 0 is the lower
    /// bound, and count button i stands for that minimum plus i.
    /// </summary>
    private int[] memberCount = new int[2];
    /// <summary>
    /// gameMode holds an id taken from gameModeList, teamMode holds the room-mode button index, and
    /// bountyMode holds a bountyid.
    /// </summary>
    private int gameMode;
    private int teamMode;
    private int bountyMode;

    /// <summary>
    /// Round-time choices in seconds, replaced by ref in Awake; time button i maps to
    /// roundTimes[i].
    /// </summary>
    private int[] roundTimes = new int[] { 45, 60, 120 };
    /// <summary>
    /// Parallel lists: gameModeNameList[i] labels game-mode button i, and gameModeList[i] is the id
    /// sent when that button is chosen.
    /// </summary>
    private List<int> gameModeList;
    private List<string> gameModeNameList;

    /// <summary>
    /// Background height recorded in Awake before any resize, so each OnEnable starts from the full
    /// height rather than the last shrunk one.
    /// </summary>
    private float bgOriginH;
    /// <summary>
    /// Unused option rows summed by the Init methods; OnEnable takes 40 units of background height
    /// off per row.
    /// </summary>
    private int minusHeight = 0;
    private Color normalColor;
    private Color selColor;
    private void Awake()
    {
        gameModeNameList = new List<string>();
        gameModeList = new List<int>();
        // Fills the counts, times and game-mode lists by ref before anything reads them;
        // defaultRoundTime then keeps the loaded round time for later openings.
        CommonFunc.SetCreateRoomInfo(ref roundTime, ref memberCount, ref roundTimes, ref gameModeList, ref gameModeNameList);
        defaultRoundTime = roundTime;
        normalColor = CommonFunc.HexToColor("004a69FF");
        selColor = CommonFunc.HexToColor("0cebbeFF");

        bgOriginH = transform.Find("ImageBG").GetComponent<RectTransform>().sizeDelta.y;
        // Games without 2v2 support keep only the first room-mode option visible.
        if (!IsOpen2V2())
        {
            for (int i = 0; i < goRoomMode.transform.childCount - 1; i++)
            {
                goRoomMode.transform.GetChild(i).gameObject.SetActive(i == 0);
            }
        }
    }


    private void OnEnable()
    {
        gameMode = 0;
        teamMode = 0;
        // Starts at the lowest count, which matches count button 0 that InitNumList paints as
        // selected.
        maxMemberCount = memberCount[0];
        roundTime = defaultRoundTime;
        minusHeight = 0;
        // The Init calls must run after minusHeight is zeroed and before the resize below, because
        // InitNumList, InitBountyModeList and InitGameMode add to it.
        InitNumList();
        InitRoundTimeList();
        InitBountyModeList();
        InitCreateRoomCost();
        InitGameMode();
        Transform tran = transform.Find("ImageBG");
        RectTransform rt = tran.GetComponent<RectTransform>();
        // Example: one spare count row plus one spare bounty row make minusHeight 2, so the
        // background ends 80 units shorter than bgOriginH.
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, bgOriginH - 40 * minusHeight);
    }
    /// <summary>
    /// Paints one option as selected or not by recoloring its Text child and swapping its ImageDot
    /// sprite; every option needs children with those names.
    /// </summary>
    private void ChangeBtnStatus(bool bSelect, Transform child)
    {
        if (bSelect)
        {
            child.Find("Text").GetComponent<Text>().color = selColor;
            child.Find("ImageDot").GetComponent<Image>().sprite = spriteSelectDot;
        }
        else
        {
            child.Find("Text").GetComponent<Text>().color = normalColor;
            child.Find("ImageDot").GetComponent<Image>().sprite = spriteEmptyDot;
        }
    }

    private void InitNumList()
    {
        Array.Sort(memberCount);
        Transform child = null;
        for (int i = 0; i < goNum.transform.childCount - 1; i++)
        {
            child = goNum.transform.GetChild(i);
            // Example: with counts 2 and 4, the buttons labeled 2, 3 and 4 show; the rest are
            // hidden but still painted, and button 0 is selected.
            child.gameObject.SetActive(i < (memberCount[1] - memberCount[0] + 1));
            child.Find("Text").GetComponent<Text>().text = $"{memberCount[0] + i}人";
            ChangeBtnStatus(i == 0, child);
        }
        // Three count buttons fit in a 48-unit row: three options give one row, so 2 unused rows
        // go into minusHeight.
        int rowCnt = Mathf.CeilToInt((memberCount[1] - memberCount[0] + 1) / 3f);
        RectTransform rt = goNum.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, rowCnt * 48);
        minusHeight += 3 - rowCnt;
    }

    private void InitRoundTimeList()
    {
        Transform child = null;
        for (int i = 0; i < goTime.transform.childCount - 1; i++)
        {
            child = goTime.transform.GetChild(i);
            // Buttons beyond roundTimes.Length are hidden, and button 0 is painted as selected.
            child.gameObject.SetActive(i < roundTimes.Length);
            if (i < roundTimes.Length)
            {
                child.Find("Text").GetComponent<Text>().text = $"{roundTimes[i]}s";
            }
            ChangeBtnStatus(i == 0, child);
        }
    }

    /// <summary>
    /// Sizes the bounty group at 42 units per visible row and adds the rows left unused out of
    /// three to minusHeight; count 2 gives height 84 and adds 1.
    /// </summary>
    private void SetBountyBgHeight(int count)
    {
        RectTransform rt = goBountyMode.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, count * 42);
        minusHeight += 3 - count;
    }
    private void InitBountyModeList()
    {
        BountyInfos infos = NetManager.Instance().userData.GetBountyInfoByGameID(NetManager.Instance().userData.gameid);
        // With no bounty info for the current game, the first option turns into a notice label,
        // the others are hidden, and bountyMode keeps its earlier value.
        if (infos == null)
        {
            goBountyMode.transform.GetChild(0).Find("Text").GetComponent<Text>().text = "不支持赏金模式";
            for (int i = 1; i < goBountyMode.transform.childCount - 1; i++)
            {
                goBountyMode.transform.GetChild(i).gameObject.SetActive(false);
            }
            SetBountyBgHeight(1);
            return;
        }

        // Defaults to the first bounty entry, matching button 0 painted as selected below, so the
        // request carries an id even if the player never picks one.
        bountyMode = infos.bountyInfoItemList[0].bountyid;
        Transform child = null;
        for (int i = 0; i < infos.bountyInfoItemList.Count; i++)
        {
            // Entries beyond the available buttons get no button.
            if (i >= goBountyMode.transform.childCount - 1)
            {
                break;
            }
            child = goBountyMode.transform.GetChild(i);
            child.gameObject.SetActive(true);
            BountyInfoItem item = infos.bountyInfoItemList[i];
            // A rate of zero gets a label without the per-point figure; any other rate shows both
            // the maximum reward and the rate.
            if (item.rate == 0)
            {
                child.Find("Text").GetComponent<Text>().text = $"最大赏金{item.maxreward} 不计分差";
            }
            else
            {
                child.Find("Text").GetComponent<Text>().text = $"最大赏金{item.maxreward} 1分{item.rate}金";
            }
            ChangeBtnStatus(i == 0, child);
        }
        for (int i = infos.bountyInfoItemList.Count; i < goBountyMode.transform.childCount - 1; i++)
        {
            goBountyMode.transform.GetChild(i).gameObject.SetActive(false);
        }
        // Only visible rows are counted, capped at the number of bounty buttons.
        SetBountyBgHeight(Mathf.Min(goBountyMode.transform.childCount - 1, infos.bountyInfoItemList.Count));
    }
    private void InitCreateRoomCost()
    {
        // The cost label shows the no-password cost and the diamond text shows the password cost,
        // both read from systemConfigData on every opening.
        string strCost = $"创建房间需消耗  <color=#0098d7ff>{NetManager.Instance().systemConfigData.createRoomNoPwdCost}</color>";
        string strDiamond = NetManager.Instance().systemConfigData.createRoomPwdCost.ToString();

        textCost.text = strCost;
        textDiamond.text = strDiamond;
    }
    private void InitGameMode()
    {
        Transform child = null;
        for (int i = 0; i < goGameMode.transform.childCount - 1; i++)
        {
            child = goGameMode.transform.GetChild(i);
            child.gameObject.SetActive(i < gameModeNameList.Count);
            if (i < gameModeNameList.Count)
            {
                child.Find("Text").GetComponent<Text>().text = gameModeNameList[i];
            }
            ChangeBtnStatus(i == 0, child);
        }
        // Game modes sit two to a 48-unit row: 3 modes give 2 rows and 96 units and add nothing to
        // minusHeight, while a single mode adds 1.
        int rowCnt = Mathf.CeilToInt(gameModeNameList.Count / 2f);
        RectTransform rt = goGameMode.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, rowCnt * 48);
        minusHeight += 2 - rowCnt;
    }
    public void OnClick_Create()
    {
        AudioManager.Instance().PlayBtnClick();
        // Name and password come from input fields found by path under ImageBG/subRoot, not from
        // the serialized inputName and inputPWD.
        Transform tran = transform.Find("ImageBG/subRoot/InputFieldRoomName");//输入房间名字
        InputField inputRoomName = tran.GetComponent<InputField>();
        string roomName = inputRoomName.text;
        if (string.IsNullOrEmpty(roomName))
        {
            CommonFunc.ShowMessage("房间名字不可为空", 0.0f);
            return;
        }
        // Length counts UTF-16 code units, so a name of 7 Chinese characters passes and one of 8
        // is refused.
        if (roomName.Length > 7)
        {
            CommonFunc.ShowMessage("房间名字不得大于7个字", 0.0f);
            return;
        }
        tran = transform.Find("ImageBG/subRoot/InputFieldRoomPwd");
        InputField inputRoomPwd = tran.GetComponent<InputField>();
        string pwd = inputRoomPwd.text;
        //发送创建房间
        NetManager.Instance().RequestLeaveRoom();
        // A leave-room request is sent before the create request; pwd goes as typed and may be
        // empty.
        WebSendMessage.Instance().SendCreateRoomService(roomName, gameMode, bountyMode, teamMode, maxMemberCount, roundTime,pwd);
    }

    /// <summary>
    /// 选择游戏方式  轮数
    /// </summary>
    /// <param name="mode"></param>
    public void OnClick_ToggleGameMode(int mode)
    {
        AudioManager.Instance().PlayBtnClick();

        // mode is the button index; an out-of-range index is ignored after the click sound, and
        // gameMode stores the id from gameModeList rather than the index.
        if (gameModeList.Count <= mode)
        {
            return;
        }
        gameMode = gameModeList[mode];
        Transform child = null;
        for (int i = 0; i < goGameMode.transform.childCount - 1; i++)
        {
            child = goGameMode.transform.GetChild(i);
            ChangeBtnStatus(i == mode, child);
        }
    }
    private bool IsOpen2V2()
    {
        GameType type = (GameType)NetManager.Instance().userData.gameid;
        return type == GameType.Carcassonne || type == GameType.Stones || type == GameType.Bricks || type == GameType.Dominion;
    }




    /// <summary>
    /// Acts only for games that allow 2v2 and plays no click sound; the chosen room-mode button is
    /// made non-interactable and the others are re-enabled.
    /// </summary>
    public void OnClick_ToggleTeamMode(int index)
    {
        if (IsOpen2V2())
        {
            Transform child = null;
            for (int i = 0; i < goRoomMode.transform.childCount - 1; i++)
            {
                child = goRoomMode.transform.GetChild(i);
                child.GetComponent<Button>().interactable = i != index;
                ChangeBtnStatus(i == index, child);
            }
            teamMode = index;
            if (index == 0)
            {
                // Index 0 resets the count to the minimum. Only options whose label lies within
                // [min, max] are shown.
                maxMemberCount = memberCount[0];
                for (int i = 0; i < goNum.transform.childCount - 1; i++)
                {
                    child = goNum.transform.GetChild(i);
                    child.gameObject.SetActive(memberCount[0] + i <= memberCount[1]);
                    ChangeBtnStatus(i == 0, child);
                }
            }
            else
            {
                // Any non-zero team mode fixes the count at 4 and shows only the button labeled 4;
                // with a minimum of 2 that is button 2.
                maxMemberCount = 4;
                for (int i = 0; i < goNum.transform.childCount - 1; i++)
                {
                    child = goNum.transform.GetChild(i);
                    child.gameObject.SetActive(memberCount[0] + i == 4);
                    if (memberCount[0] + i == 4)
                    {
                        ChangeBtnStatus(true, child);
                    }
                }
            }
        }
    }

    public void OnClick_TogglePlayerNum(int index)
    {
        AudioManager.Instance().PlayBtnClick();
        // Example: a minimum of 2 and index 1 give a count of 3, the number on that button's
        // label.
        maxMemberCount = memberCount[0] + index;
        Transform child = null;
        for (int i = 0; i < goNum.transform.childCount - 1; i++)
        {
            child = goNum.transform.GetChild(i);
            ChangeBtnStatus(i == index, child);
        }
    }

    public void OnClick_ToggleTime(int index)
    {
        AudioManager.Instance().PlayBtnClick();
        // Stores the seconds value for the chosen button, not the index.
        roundTime = roundTimes[index];
        Transform child = null;
        for (int i = 0; i < goTime.transform.childCount - 1; i++)
        {
            child = goTime.transform.GetChild(i);
            ChangeBtnStatus(i == index, child);
        }
    }

    public void OnClick_ToggleBounty(int index)
    {
        AudioManager.Instance().PlayBtnClick();
        // Bounty info is fetched again so that index maps to the list InitBountyModeList used;
        // missing info or an out-of-range index leaves bountyMode unchanged.
        BountyInfos infos = NetManager.Instance().userData.GetBountyInfoByGameID(NetManager.Instance().userData.gameid);
        if (infos == null || index < 0 || index >= infos.bountyInfoItemList.Count)
        {
            return;
        }
        bountyMode = infos.bountyInfoItemList[index].bountyid;
        Transform child = null;
        for (int i = 0; i < goBountyMode.transform.childCount - 1; i++)
        {
            child = goBountyMode.transform.GetChild(i);
            ChangeBtnStatus(i == index, child);
        }
    }

    public void OnClick_Close()
    {
        AudioManager.Instance().PlayBtnClick();
        // Deactivating runs OnDisable, which clears the serialized input fields; the next
        // activation rebuilds the dialog through OnEnable.
        gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        inputName.text = string.Empty;
        inputPWD.text = string.Empty;
    }
    private void OnDestroy()
    {
        roundTime = 45;
        roundTimes = new int[] { 45, 60, 120 };
    }
}
