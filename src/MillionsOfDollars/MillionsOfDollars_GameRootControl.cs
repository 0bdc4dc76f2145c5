/*
 * Drives the on-screen table for a round-based role game. It reads shared state from the
 * MillionsOfDollars_Data and NetManager singletons and writes it into child objects that it finds
 * by name under playerRoot, table, top and bottom. It also plays DOTween and coroutine animations
 * for role reveals, money changes, kicks and round settlement. Most animating methods take an
 * Action callback that runs when the animation finishes, so callers can chain steps. A player
 * index is used both as the playerRoot child index and as the playerDataList index, so the two
 * must stay aligned. The static gameModeInited flag limits run-mode setup in Awake to once per
 * instance lifetime.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using LitJson;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using DG.Tweening.Core;
using UnityEngine.Events;

namespace MillionsOfDollars
{
    /// <summary>
    /// Player slots, the table, panels and sprite arrays are assigned in the inspector. Everything
    /// else is found at run time with transform.Find, so renaming a child in the scene breaks the
    /// matching lookup.
    /// </summary>
    public class MillionsOfDollars_GameRootControl : MonoBehaviour
    {
        /// <summary>
        /// 单例，根据字符串查组件的代码放在Instance内对运行效率有影响，
        /// </summary>
        private static MillionsOfDollars_GameRootControl instance = null;
        /// <summary>
        /// The lookup is lazy and repeats on every call while the cached reference is null. If
        /// "Canvas/GameRoot" is absent it returns null. Unity's overloaded == also treats a
        /// destroyed component as null, so a destroyed instance triggers a fresh Find.
        /// </summary>
        public static MillionsOfDollars_GameRootControl Instance()
        {
            if (instance == null)
            {
                GameObject go = GameObject.Find("Canvas/GameRoot");
                if (go)
                {
                    instance = GameObject.Find("Canvas/GameRoot").GetComponent<MillionsOfDollars_GameRootControl>();
                }
            }
            return instance;
        }

        /// <summary>
        /// 游戏模式初始化标识
        /// </summary>
        public static bool gameModeInited = false;

        /// <summary>
        /// Each of these is the parent of named children (for example "TextDollars" or
        /// "ButtonInsist") that the methods below look up by name.
        /// </summary>
        public Transform top;
        public Transform bottom;
        public Transform table;
        public Transform playerRoot;

        /// <summary>
        /// Popup panels and overlay roots. animRoot holds temporary animated cards, money and
        /// threaten images; AnimShowRandomRoles counts and reuses its children.
        /// </summary>
        public Transform chooseRole;
        public Transform deal;
        public Transform dealDetail;
        public Transform dealRecv;
        public Transform animRoot;
        public Transform chooseKick;
        public Transform explain;
        public Transform textRoundTime;

        /// <summary>
        /// Each array is indexed by a numeric id: roleSprites and cardSprites by role,
        /// attitudeprites by attitude. Index 0 is used for the "none" or blank case, so every array
        /// needs an entry at 0.
        /// </summary>
        public Sprite[] roleSprites;
        public Sprite[] attitudeprites;
        public Sprite[] cardSprites;

        [Space]
        public Sprite alpha0Image;

        [Space]
        public GameObject cardPrefab;
        public GameObject moneyPrefab;

        /// <summary>
        /// 声音控件脚本
        /// </summary>
        public MillionsOfDollars_GVoiceControl gvoiceCtrl;

        /// <summary>
        /// Handle of the running CountDown coroutine, kept so a new countdown can stop the old one
        /// first.
        /// </summary>
        private Coroutine iCountDown;
        /// <summary>
        /// Seconds remaining, as a float decremented each frame by CountDown. StartCountDown can
        /// also overwrite it directly, and a running countdown then continues from the new value.
        /// </summary>
        private float lastTime = 0;

        /// <summary>
        /// Fetching gvoiceCtrl here replaces any inspector value with the component on this same
        /// object, so that component must exist or every audio call fails.
        /// </summary>
        private void Awake()
        {
            // Giving sizeDelta a height of -120 makes the stretched root 120 units shorter than
            // its anchors.
            if (CommonFunc.IsiPhoneX())
            {
                this.GetComponent<RectTransform>().sizeDelta = new Vector2(0, -120);
            }

            // The watch-mode check must run before InitGameMode, because InitGameMode chooses
            // whether to show the return button from runMode.
            if (!gameModeInited)
            {
                List<RoomMemberData> list = NetManager.Instance().userData.roomMemberDataList;
                int index = list.FindIndex(p => p.userid == NetManager.Instance().userData.userid);
                // An index of -1 means the local user id is not in the room member list, so this
                // client only spectates.
                if (index == -1)
                {
                    MillionsOfDollars_Data.Instance().runMode = RunMode.Watch;
                }
                
                InitGameMode();
            }
            gvoiceCtrl = transform.GetComponent<MillionsOfDollars_GVoiceControl>();
        }

        /// <summary>
        /// Redraws the whole table from data. Only active player slots are refreshed, and slot i
        /// reads playerDataList[i]. The declare helpers called here also write the value back into
        /// the data, which leaves it unchanged.
        /// </summary>
        internal void UpdateUI()
        {
            UpdateButtons();

            for (int i = 0; i < playerRoot.childCount; i++)
            {
                Transform child = playerRoot.GetChild(i);
                if (child.gameObject.activeSelf)
                {
                    PlayerData player = MillionsOfDollars_Data.Instance().playerDataList[i];
                    UpdateDeclareAttitude(i, player.declareAttitude);
                    UpdateDeclareRole(i, player.declareRole);
                    child.Find("TextDollars").GetComponent<Text>().text = player.dollars.ToString();
                    // A count of 0 hides the threaten text, card image and background together.
                    // AnimUpdateText and UpdatePlayerThreatenCardCount toggle the same three
                    // objects.
                    if(player.threatenCardCount > 0)
                    {
                        child.Find("TextThreaten").gameObject.SetActive(true);
                        child.Find("ImageThreaten").gameObject.SetActive(true);
                        child.Find("ImageThreatenBg").gameObject.SetActive(true);
                    }
                    else
                    {
                        child.Find("TextThreaten").gameObject.SetActive(false);
                        child.Find("ImageThreaten").gameObject.SetActive(false);
                        child.Find("ImageThreatenBg").gameObject.SetActive(false);
                    }
                    child.Find("TextThreaten").GetComponent<Text>().text = player.threatenCardCount.ToString();
                    UpdatePlayerState(i, player.playerState);
                    // Outside the Start state every active slot's role card is drawn from data.
                    // During Start, only the online block further down reveals roles: the local
                    // player's own and those in its threatenList.
                    if(MillionsOfDollars_Data.Instance().gameState != (int)GameState.Start)
                    {
                        UpdatePlayerRole(i, player.role);
                    }
                }
            }

            RoundTargetData target = MillionsOfDollars_Data.Instance().roundTargetData;
            table.Find("TextDollars").GetComponent<Text>().text = String.Format("{0}<color=#000000ff>万两银票</color>", target.dollars);
            // A buffRole of 0 means there is no bonus role, so the icon and label are hidden. The
            // sprite is still set from roleSprites[0] below.
            if (target.buffRole != 0)
            {
                table.Find("ImageBuffRole").gameObject.SetActive(true);
                table.Find("TextBuffRole").gameObject.SetActive(true);
            }
            else
            {
                table.Find("ImageBuffRole").gameObject.SetActive(false);
                table.Find("TextBuffRole").gameObject.SetActive(false);
            }
            table.Find("ImageBuffRole").GetComponent<Image>().sprite = roleSprites[target.buffRole];
            table.Find("TextTicket").GetComponent<Text>().text = String.Format("<color=#000000ff>需付保证金：</color>{0}<color=#000000ff>万</color>", target.ticket);
            // In Ready the table role slots and the player guess tags are cleared. In any other
            // state the table shows randomRoles.
            if (MillionsOfDollars_Data.Instance().gameState == (int)GameState.Ready)
            {
                ResetRandomRoles();
                ResetPlayerRoleTags();
            }
            else
            {
                UpdateRandomRoles();
            }
            // Example: if myIndex is 2 and threatenList is {0, 4}, role cards for slots 2, 0 and 4
            // are drawn and all other slots keep their previous sprite.
            if(MillionsOfDollars_Data.Instance().gameState == (int)GameState.Start && MillionsOfDollars_Data.Instance().runMode == RunMode.Online)
            {
                int index = MillionsOfDollars_Data.Instance().myIndex;
                PlayerData player = MillionsOfDollars_Data.Instance().playerDataList[index];
                UpdatePlayerRole(index, player.role);
                if (player.threatenList.Count > 0)
                {
                    foreach (int i in player.threatenList)
                    {
                        UpdatePlayerRole(i, MillionsOfDollars_Data.Instance().playerDataList[i].role);
                    }
                }
            }
            // 回合
            Text textRound = top.Find("TextRound").GetComponent<Text>();

            // Rounds 1 to 8 map to fixed Chinese labels. Any other value, including 0, empties the
            // text.
            switch (MillionsOfDollars_Data.Instance().gameRound)
            {
                case 1:
                    textRound.text = "第一回合";

                    break;
                case 2:
                    textRound.text = "第二回合";

                    break;
                case 3:
                    textRound.text = "第三回合";

                    break;
                case 4:
                    textRound.text = "第四回合";

                    break;
                case 5:
                    textRound.text = "第五回合";

                    break;
                case 6:
                    textRound.text = "第六回合";

                    break;
                case 7:
                    textRound.text = "第七回合";

                    break;
                case 8:
                    textRound.text = "第八回合";

                    break;
                default:
                    textRound.text = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// Watchers return early, so their buttons keep whatever state the scene gives them. For
        /// example, in Start with own state Insist, only role, attitude, speaker and mic are
        /// enabled. With Normal, all six are enabled. In any state other than Start, all six are
        /// disabled.
        /// </summary>
        public void UpdateButtons()
        {
            // 按钮状态
            RunMode runMode = MillionsOfDollars_Data.Instance().runMode;
            if(runMode != RunMode.Online)
            {
                return;
            }
            int gameState = MillionsOfDollars_Data.Instance().gameState;
            // The state is read from the local player's entry, so myIndex must already point into
            // playerDataList.
            int st = MillionsOfDollars_Data.Instance().playerDataList[MillionsOfDollars_Data.Instance().myIndex].playerState;
            bool isDealState = gameState == (int)GameState.Start && (st == (int)PlayerState.Normal || st == (int)PlayerState.Insist);
            bool isChooseState = gameState == (int)GameState.Start && st == (int)PlayerState.Normal;
            bool isStartState = gameState == (int)GameState.Start;

            bottom.Find("ButtonInsist").GetComponent<Button>().interactable = isChooseState;        //坚持
            bottom.Find("ButtonQuit").GetComponent<Button>().interactable = isChooseState;          //放弃
            bottom.Find("ButtonRole").GetComponent<Button>().interactable = isStartState;           //角色
            bottom.Find("ButtonAttitude").GetComponent<Button>().interactable = isStartState;       //态度
            bottom.Find("SpeakerBtn").GetComponent<Button>().interactable = isStartState;           //扬声器
            bottom.Find("MicBtn").GetComponent<Button>().interactable = isDealState;                //麦克风
        }

        /// <summary>
        /// Both branches set gameModeInited, so Awake skips this for the rest of this object's
        /// life. Watch mode shows the return button. Online mode hides it and checks the saved
        /// "ModGuide" flag.
        /// </summary>
        public void InitGameMode()
        {
            if (MillionsOfDollars_Data.Instance().runMode == RunMode.Watch)
            {
                top.Find("ButtonReturn").gameObject.SetActive(true);

                /// 游戏内容初始化
                gameModeInited = true;
            }
            else
            {
                top.Find("ButtonReturn").gameObject.SetActive(false);

                /// 游戏内容初始化
                gameModeInited = true;

                /// 功能介绍
                if (PlayerPrefs.HasKey("ModGuide") && PlayerPrefs.GetInt("ModGuide") == 1)
                {
                    /// 不需要简单介绍，直接开始游戏
                }
                else
                {
                    // The flag is saved before ShowGuide runs, so the guide is offered once per
                    // device even if the guide is left early.
                    PlayerPrefs.SetInt("ModGuide", 1);
                    /// 简单介绍游戏
                    ShowGuide();
                }
            }
        }

        /// <summary>
        /// 玩家开始抢生辰纲角色时调用
        /// </summary>
        internal void ResetUIForStartRob()
        {
            // Closes every panel and popup grid so that a new round starts from a bare table.
            deal.gameObject.SetActive(false);
            dealDetail.gameObject.SetActive(false);
            chooseKick.gameObject.SetActive(false);
            explain.gameObject.SetActive(false);
            transform.Find("RoleGrid").gameObject.SetActive(false);
            transform.Find("AttitudeGrid").gameObject.SetActive(false);
            transform.Find("TagGrid").gameObject.SetActive(false);

            // 清除所有转账显示
            foreach (Transform child in dealRecv)
            {
                // Only active children are destroyed. The inactive "ImageRecv" template that
                // ShowRecvDeal clones is kept. Because clones share its name and Find returns the
                // first match, the template must stay ahead of its clones in sibling order.
                if (child.gameObject.activeSelf)
                {
                    GameObject.Destroy(child.gameObject);
                }
            }
        }

        private void ShowGuide()
        {
        }

        /// <summary>
        /// Seat numbers are matched to slot indices 0 to playerCount-1. A seat with no member keeps
        /// its previous offline icon state. A null or empty member list changes nothing.
        /// </summary>
        public void RefreshOffline()
        {
            List<RoomMemberData> list = NetManager.Instance().userData.roomMemberDataList;
            if (list == null || list.Count == 0)
            {
                return;
            }
            
            for(int i = 0; i < MillionsOfDollars_Data.Instance().playerCount; i++ )
            {
                Transform playerTrans = playerRoot.GetChild(i);

                Transform offline = playerTrans.Find("OfflineImage");

                // The match is by seatNum rather than list position. RefreshSpeakerStatus instead
                // uses list position.
                RoomMemberData roomUser = list.Find(m => m.seatNum == i);
                if (roomUser != null)
                {
                    bool b_active = roomUser.offLine;
                    offline.gameObject.SetActive(b_active);
                }
                
            }
        }

        public void ChangeTitle(string title)
        {
            bottom.Find("TextProcessTip").GetComponent<Text>().text = title;
        }

        /// <summary>
        /// Clears the timer display and stops the coroutine, but leaves input blocking as it is.
        /// </summary>
        public void StopCountDown()
        {
            if (iCountDown != null)
                StopCoroutine(iCountDown);
            lastTime = 0;
            Text text = textRoundTime.GetComponent<Text>();
            text.text = string.Empty;
        }

        /// <summary>
        /// This value of userid only stores timenum in lastTime. It neither restarts the coroutine
        /// nor changes the text, so an already running CountDown simply continues from the new
        /// value.
        /// </summary>
        public void StartCountDown(int timenum, int userid)
        {
            if(userid == -1000)
            {
                lastTime = timenum;
                return;
            }

            // Input is re-enabled before every real countdown because CountDown may have blocked
            // it at the end of the previous one.
            ActiveInput(true);
            if (iCountDown != null)
                StopCoroutine(iCountDown);
            lastTime = 0;
            Text text = textRoundTime.GetComponent<Text>();
            // A timenum of 0 clears the text and leaves no coroutine running, with input enabled.
            if (timenum == 0)
            {
                text.text = null;
                return;
            }

            text.text = timenum.ToString();

            // Only a countdown that belongs to the local user blocks input when it expires.
            bool self = userid == NetManager.Instance().userData.userid;
            iCountDown = StartCoroutine(CountDown(timenum, text, self));
        }

        /// <summary>
        /// Runs one step per frame. Each audio cue fires on the single frame where the remaining
        /// time crosses its threshold. Example: with lastTime 10.01 and deltaTime 0.016, the next
        /// value is 9.994, so the 10-second cue plays once. If timenum is exactly 10, that cue
        /// plays on the first frame.
        /// </summary>
        private IEnumerator CountDown(int timenum, Text text, bool self)
        {
            lastTime = timenum;
            while (lastTime > 0)
            {
                yield return null;

                if (lastTime >= 10f && lastTime - Time.deltaTime <= 10f)
                {
                    gvoiceCtrl.PlayProcessAudio(processAudioType.CountDown10S);
                }
                if (lastTime >= 5f && lastTime - Time.deltaTime <= 5f)
                {
                    gvoiceCtrl.PlayProcessAudio(processAudioType.CountDown);
                }
                lastTime -= Time.deltaTime;
                // The displayed number rounds up, so 2.4 seconds left shows "3". A final value
                // slightly below zero rounds to 0.
                text.text = Mathf.CeilToInt(lastTime).ToString();
            }
            if (self)
            {
                ActiveInput(false);
            }
        }

        /// <summary>
        /// blocksRaycasts on the root CanvasGroup stops clicks on every child UI element at once.
        /// The root object must carry a CanvasGroup.
        /// </summary>
        public void ActiveInput(bool v)
        {
            CanvasGroup cg = transform.GetComponent<CanvasGroup>();
            if (cg.blocksRaycasts != v)
            {
                transform.GetComponent<CanvasGroup>().blocksRaycasts = v;
            }
        }

        /// <summary>
        /// Enables insist and quit unconditionally. UpdateButtons instead derives them from game
        /// and player state.
        /// </summary>
        internal void ShowDiscussButtons()
        {
            bottom.Find("ButtonInsist").GetComponent<Button>().interactable = true;
            bottom.Find("ButtonQuit").GetComponent<Button>().interactable = true;
        }

        /// <summary>
        /// The card is created at the player slot, reparented to animRoot with its world position
        /// kept, then moved to animRoot's centre over one second. It is not destroyed here; it
        /// stays under animRoot, where AnimShowRandomRoles reuses it.
        /// </summary>
        internal void ShowChooseRoleResult(int index, Action callback)
        {
            GameObject card = GameObject.Instantiate(cardPrefab, playerRoot.GetChild(index), false);
            card.transform.SetParent(animRoot, true);
            card.transform.DOLocalMove(Vector3.zero, 1f).OnComplete(() =>
            {
                if(callback != null)
                {
                    callback();
                }
            });
        }

        internal void HideDiscussButtons()
        {
            bottom.Find("ButtonInsist").GetComponent<Button>().interactable = false;
            bottom.Find("ButtonQuit").GetComponent<Button>().interactable = false;
        }

        /// <summary>
        /// 刷新扬声器图标
        /// </summary>
        internal void RefreshSpeakerStatus()
        {
            List<RoomMemberData> userlist = NetManager.Instance().userData.roomMemberDataList;
            Transform pr = playerRoot;
            Transform child = null;
            Transform speakImg = null;
            
            for (int i = 0; i < pr.childCount; i++)
            {
                child = pr.GetChild(i);
                
                speakImg = child.Find("ImageSpeak");

                // 设置对应玩家的喇叭标识
                if (i < userlist.Count)
                {
                    if (userlist[i].speakStatus != speakImg.gameObject.activeSelf)
                        speakImg.gameObject.SetActive(userlist[i].speakStatus);
                }
            }

        }

        /// <summary>
        /// Only children named "Image" are role buttons, and sibling index plus one is the role id.
        /// Example: with enableRoleList {2, 4}, the buttons at siblings 1 and 3 are interactable
        /// and the rest are not.
        /// </summary>
        internal void ShowChooseRolePanel(List<int> enableRoleList)
        {
            Debug.Log("--------");

            foreach (Transform roleImage in transform.Find("ChooseRole/Roles"))
            {
                if(roleImage.name == "Image")
                {
                    int index = roleImage.GetSiblingIndex();
                    if (enableRoleList.FindIndex(i => i == index + 1) == -1)
                    {
                        roleImage.GetComponent<Button>().interactable = false;
                    }
                    else
                    {
                        roleImage.GetComponent<Button>().interactable = true;
                    }
                }
            }
            transform.Find("ChooseRole").gameObject.SetActive(true);
        }

        internal void HideChooseRolePanel()
        {
            transform.Find("ChooseRole").gameObject.SetActive(false);
        }

        /// <summary>
        /// Each received transfer gets its own notice cloned from the hidden template. The player
        /// number shown is index + 1. Clicking the notice's button plays a sound and destroys that
        /// notice.
        /// </summary>
        internal void ShowRecvDeal(int index, int dealnum)
        {
            GameObject go = GameObject.Instantiate(dealRecv.Find("ImageRecv").gameObject, dealRecv, false);
            go.name = "ImageRecv";
            go.gameObject.SetActive(true);
            go.transform.Find("Text").GetComponent<Text>().text = String.Format("收到{0}号玩家给您的{1}万美金", index + 1, dealnum);
            go.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
            {
                gvoiceCtrl.PlayClickAudio(clickAudioType.BtnPopWindowClick);
                Destroy(go);
            });
        }

        /// <summary>
        /// The money icon flies from one slot's dollar text to another's over two seconds, then is
        /// destroyed before the callback runs. No dollar values change here.
        /// </summary>
        internal void DealAnim(int index, int toIndex, Action callback)
        {
            GameObject money = GameObject.Instantiate(moneyPrefab, animRoot, false);
            money.transform.position = playerRoot.GetChild(index).Find("TextDollars").position;

            money.transform.DOMove(playerRoot.GetChild(toIndex).Find("TextDollars").position, 2).OnComplete(() =>
            {
                GameObject.Destroy(money);
                callback?.Invoke();
            });
        }

        /// <summary>
        /// Role ids 1 to 5 set a title naming the revealed role. Any other id leaves the title
        /// unchanged, but the card flip still plays.
        /// </summary>
        internal void ShowThreatenResult(int index, int role)
        {
            switch (role)
            {
                case 1:
                    ChangeTitle(string.Format("{0}号玩家的身份是白日鼠", index + 1));
                    break;
                case 2:
                    ChangeTitle(string.Format("{0}号玩家的身份是赤发鬼", index + 1));
                    break;
                case 3:
                    ChangeTitle(string.Format("{0}号玩家的身份是入云龙", index + 1));
                    break;
                case 4:
                    ChangeTitle(string.Format("{0}号玩家的身份是托塔天王", index + 1));
                    break;
                case 5:
                    ChangeTitle(string.Format("{0}号玩家的身份是智多星", index + 1));
                    break;
                default:
                    break;
            }

            AnimUpdatePlayerRole(index, role);
        }

        /// <summary>
        /// 刷新玩家的操作状态
        /// </summary>
        /// <param name="index">玩家index</param>
        /// <param name="playerState">玩家状态</param>
        internal void UpdatePlayerState(int index, int playerState)
        {
            Transform child = playerRoot.GetChild(index);
            GameObject insist = child.Find("ImageInsist").gameObject;
            GameObject quit = child.Find("ImageQuit").gameObject;
            GameObject conflict = child.Find("ImageConflict").gameObject;
            switch ((PlayerState)playerState)
            {
                case PlayerState.Normal:
                    insist.SetActive(false);
                    quit.SetActive(false);
                    conflict.SetActive(false);
                    UpdataPlayerOut(child, false);
                    break;
                case PlayerState.Quit:
                    insist.SetActive(false);
                    quit.SetActive(true);
                    conflict.SetActive(false);
                    UpdataPlayerOut(child);
                    break;
                case PlayerState.Insist:
                    insist.SetActive(true);
                    quit.SetActive(false);
                    conflict.SetActive(false);
                    break;
                case PlayerState.Conflict:
                    insist.SetActive(false);
                    quit.SetActive(false);
                    conflict.SetActive(true);
                    UpdataPlayerOut(child);
                    break;
            }
        }

        /// <summary>
        /// ImageRoleTag is the player's private guess tag set through OnClick_Tag. It is reset to
        /// the roleSprites[0] entry at Ready.
        /// </summary>
        private void ResetPlayerRoleTags()
        {
            foreach (Transform child in playerRoot)
            {
                child.Find("ImageRoleTag").GetComponent<Image>().sprite = roleSprites[0];
            }
        }

        /// <summary>
        /// Sets the role card instantly. AnimUpdatePlayerRole is the flipping version.
        /// </summary>
        private void UpdatePlayerRole(int n, int role)
        {
            playerRoot.GetChild(n).Find("ImageRoleTagBg").GetComponent<Image>().sprite = cardSprites[role];
        }

        /// <summary>
        /// Flips the card in two 0.75-second steps. It turns to 90 degrees on Y, where the card is
        /// edge-on, swaps the sprite, then turns back. Opacity is then reapplied from the player's
        /// isOut flag, so a player who is not out returns to full alpha.
        /// </summary>
        public void AnimUpdatePlayerRole(int n, int role)
        {
            Transform roleBg = playerRoot.GetChild(n).Find("ImageRoleTagBg");
            roleBg.DORotate(Vector3.up * 90, 0.75f).SetEase(Ease.Linear).OnComplete(() =>
            {
                roleBg.GetComponent<Image>().sprite = cardSprites[role];
                roleBg.DORotate(Vector3.zero, 0.75f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    UpdataPlayerOut(playerRoot.GetChild(n), MillionsOfDollars_Data.Instance().playerDataList[n].isOut);
                });
            });
        }

        /// <summary>
        /// Opacity of the slot's CanvasGroup: 0.5 when out, 1 otherwise. The parameter defaults to
        /// true, so the single-argument calls dim the slot.
        /// </summary>
        internal void UpdataPlayerOut(Transform playerTrans, bool isOut = true)
        {
            if (isOut)
            {
                playerTrans.GetComponent<CanvasGroup>().alpha = 0.5f;
                Debug.Log("canvas alpha 0.5");
            }
            else
            {
                playerTrans.GetComponent<CanvasGroup>().alpha = 1f;
                Debug.Log("canvas alpha 1");
            }
        }

        /// <summary>
        /// The old count is compared before being overwritten, so isAdd reflects the change. The
        /// floating label always shows 1 whatever the actual difference.
        /// </summary>
        internal void UpdatePlayerThreatenCardCount(int index, int count)
        {
            bool isAdd = count > MillionsOfDollars_Data.Instance().playerDataList[index].threatenCardCount;
            MillionsOfDollars_Data.Instance().playerDataList[index].threatenCardCount = count;
            Text threatenCardText = playerRoot.GetChild(index).Find("TextThreaten").GetComponent<Text>();

            if(isAdd)
            {
                Transform cardImage = playerRoot.GetChild(index).Find("ImageThreaten");

                // The flying copy starts at the centre of top/ImageThread and lands on the slot's
                // threaten card.
                Transform targetImage = top.Find("ImageThread");
                
                Transform goImage = GameObject.Instantiate(cardImage, targetImage, false);
                goImage.GetComponent<RectTransform>().pivot = Vector2.one * 0.5f;

                Vector2 pivot = targetImage.GetComponent<RectTransform>().pivot;
                Vector2 size = targetImage.GetComponent<RectTransform>().rect.size;
                // Puts the clone at the target's centre whatever the target's pivot. Example:
                // pivot (0, 1) and size (100, 40) give a local offset of (50, -20).
                goImage.localPosition = new Vector3((0.5f -pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0);

                goImage.SetParent(animRoot, true);
                goImage.gameObject.SetActive(true);
                goImage.DOMove(cardImage.position, 1.5f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    // A count of exactly 1 means the widgets were hidden at 0, so they are shown
                    // when the card lands.
                    if(count == 1)
                    {
                        cardImage.gameObject.SetActive(true);
                        cardImage.transform.parent.Find("ImageThreatenBg").gameObject.SetActive(true);
                        cardImage.transform.parent.Find("TextThreaten").gameObject.SetActive(true);
                    }
                    GameObject.Destroy(goImage.gameObject);
                    AnimUpdateText(isAdd, 1, count, threatenCardText);
                });
            }
            else
            {
                // A decrease skips the flying card. AnimUpdateText hides the threaten widgets once
                // the count reaches 0.
                AnimUpdateText(isAdd, 1, count, threatenCardText);
            }
        }

        internal void ResetRandomRoles()
        {
            Transform roles = table.Find("Roles");
            foreach (Transform role in roles)
            {
                role.GetComponent<Image>().sprite = alpha0Image;
            }
        }

        /// <summary>
        /// Fills roles.Count + 1 slots. Example: with randomRoles [3, 1, 5], slots 0 to 2 show
        /// cards 3, 1 and 5, and slot 3 shows cardSprites[0]. table/Roles therefore needs at least
        /// one more child than there are roles, and children without an Image are skipped.
        /// </summary>
        internal void UpdateRandomRoles()
        {
            List<int> roles = MillionsOfDollars_Data.Instance().randomRoles;

            Transform rolesTrans = table.Find("Roles");
            for (int i = 0; i <= roles.Count; i++)
            {
                Transform roleImageTrans = rolesTrans.GetChild(i);
                if (roleImageTrans.GetComponent<Image>() != null)
                {
                    if (i == roles.Count)
                    {
                        roleImageTrans.GetComponent<Image>().sprite = cardSprites[0];
                    }
                    else
                    {
                        roleImageTrans.GetComponent<Image>().sprite = cardSprites[roles[i]];
                    }
                    roleImageTrans.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Reuses cards already under animRoot, for example those left by ShowChooseRoleResult, and
        /// only instantiates the shortfall up to roles.Count + 1.
        /// </summary>
        internal void AnimShowRandomRoles(Action callback)
        {
            List<int> roles = MillionsOfDollars_Data.Instance().randomRoles;

            if (animRoot.childCount < roles.Count + 1)
            {
                int missing = roles.Count - animRoot.childCount + 1;
                for (int i = 0; i < missing; i++)
                {
                    GameObject.Instantiate(cardPrefab, animRoot, false);
                }
            }

            // The last child goes to slot 0, and each later card starts 0.3 seconds after the
            // previous one. Example with four cards: child 3 goes to slot 0 with no delay, child 2
            // to slot 1 at 0.3, child 1 to slot 2 at 0.6, and child 0 to slot 3 at 0.9.
            int index = 0;
            for (int i = animRoot.childCount - 1; i >= 0; i--)
            {
                Transform card = animRoot.GetChild(i);
                Transform rolesTrans = table.Find("Roles");
                Transform targetCard = rolesTrans.GetChild(index);

                card.DOScale(Vector3.one, 0.75f).SetDelay(index * 0.3f).SetEase(Ease.Linear);
                card.DOMove(targetCard.position, 0.75f).SetDelay(index * 0.3f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    gvoiceCtrl.PlayClickAudio(clickAudioType.BtnChooseRole);
                    // Sibling 0 starts last, so its arrival means every card is in place. Only
                    // then do the flips begin.
                    if (card.GetSiblingIndex() == 0)
                    {
                        Vector3 rotation = new Vector3(0, 90, 0);
                        for (int x = animRoot.childCount - 1; x > 0; x--)
                        {
                            int xIndex = x;
                            Transform arriveCard = animRoot.GetChild(xIndex);

                            arriveCard.DORotate(rotation, 0.75f).SetEase(Ease.Linear).OnComplete(() =>
                            {
                                // Child x reveals roles[childCount - x - 1]. With four cards,
                                // child 3 shows roles[0], which matches the slot it flew to. The
                                // table slot gets the same sprite once the flip finishes.
                                Sprite cardSprite = cardSprites[roles[animRoot.childCount - xIndex - 1]];
                                arriveCard.GetComponent<Image>().sprite = cardSprite;
                                arriveCard.DORotate(Vector3.zero, 0.75f).SetEase(Ease.Linear).OnComplete(() =>
                                {
                                    rolesTrans.GetChild(animRoot.childCount - xIndex - 1).GetComponent<Image>().sprite = cardSprite;
                                    // Sibling 1 is the last card in the flip loop, and all flips
                                    // share one duration. Its completion therefore ends the
                                    // sequence and triggers cleanup.
                                    if (arriveCard.GetSiblingIndex() == 1)
                                    {
                                        foreach (Transform child in animRoot)
                                        {
                                            GameObject.Destroy(child.gameObject);
                                        }
                                        // Destroy takes effect only at the end of the frame.
                                        // Detaching the children empties animRoot at once, so the
                                        // next count of its children starts from zero.
                                        animRoot.DetachChildren();
                                        if (callback != null)
                                        {
                                            callback();
                                        }
                                    }
                                });
                            });
                        }
                        // The extra slot that has no role is given cardSprites[0], as
                        // UpdateRandomRoles does.
                        rolesTrans.GetChild(animRoot.childCount - 1).GetComponent<Image>().sprite = cardSprites[0];
                    }
                });
                index++;
            }


        }

        /// <summary>
        /// Also stores the attitude in the player data. An attitude of 0 hides the icon. If the
        /// sprite entry is null, the image loses its sprite but keeps its current visibility.
        /// </summary>
        internal void UpdateDeclareAttitude(int index, int attitude)
        {
            MillionsOfDollars_Data.Instance().playerDataList[index].declareAttitude = attitude;
            Image iDeclareAttitude = playerRoot.GetChild(index).Find("ImageAttitude").GetComponent<Image>();
            if(attitudeprites[attitude] != null)
            {
                if(attitude == 0)
                {
                    iDeclareAttitude.gameObject.SetActive(false);
                }
                else
                {
                    iDeclareAttitude.gameObject.SetActive(true);
                }
                iDeclareAttitude.sprite = attitudeprites[attitude];
            }
            else
            {
                iDeclareAttitude.sprite = null;
            }
        }

        /// <summary>
        /// Same rules as UpdateDeclareAttitude, applied to declared role ids and roleSprites.
        /// </summary>
        internal void UpdateDeclareRole(int index, int role)
        {
            MillionsOfDollars_Data.Instance().playerDataList[index].declareRole = role;
            Image iDeclareRole = playerRoot.GetChild(index).Find("ImageRole").GetComponent<Image>();
            if(roleSprites[role] != null)
            {
                if(role == 0)
                {
                    iDeclareRole.gameObject.SetActive(false);
                }
                else
                {
                    iDeclareRole.gameObject.SetActive(true);
                }
                iDeclareRole.sprite = roleSprites[role];
            }
            else
            {
                iDeclareRole.sprite = null;
            }
        }

        /// <summary>
        /// Only players whose amount changed animate. The sign of the floating label comes from the
        /// comparison, but its size is the shared ticket. Example: with ticket 5 and 100 becoming
        /// 95, the text ends at 95 and the label reads "-5".
        /// </summary>
        internal void UpdateAllPlayerDollars(List<int> playerdollars, int ticket)
        {
            for (int i = 0; i < playerdollars.Count; i++)
            {
                if (playerdollars[i] != MillionsOfDollars_Data.Instance().playerDataList[i].dollars)
                {
                    bool isAdd = playerdollars[i] > MillionsOfDollars_Data.Instance().playerDataList[i].dollars;
                    MillionsOfDollars_Data.Instance().playerDataList[i].dollars = playerdollars[i];
                    Text textDollars = playerRoot.GetChild(i).Find("TextDollars").GetComponent<Text>();
                    int finalNum = MillionsOfDollars_Data.Instance().playerDataList[i].dollars;
                    AnimUpdateText(isAdd, ticket, finalNum, textDollars);
                }
            }
        }

        /// <summary>
        /// With useDollars true, dollars is the new absolute amount. With false, ticket is added as
        /// a signed delta and dollars is ignored. Example: false, ticket -100, old amount 300 gives
        /// 200 and a green "-100". A ticket of 0 in delta mode counts as a loss.
        /// </summary>
        internal void UpdateOnePlayerDollars(int index, int ticket, int dollars, bool useDollars = true)
        {
            bool isAdd = false;
            if (useDollars)
            {
                isAdd = dollars > MillionsOfDollars_Data.Instance().playerDataList[index].dollars;
                MillionsOfDollars_Data.Instance().playerDataList[index].dollars = dollars;
            }
            else
            {
                isAdd = ticket >0;
                MillionsOfDollars_Data.Instance().playerDataList[index].dollars += ticket;
            }
            
            Text textDollars = playerRoot.GetChild(index).Find("TextDollars").GetComponent<Text>();
            int finalNum = MillionsOfDollars_Data.Instance().playerDataList[index].dollars;
            AnimUpdateText(isAdd, ticket, finalNum, textDollars);
        }

        // 数字增减动画
        private void AnimUpdateText(bool isadd, int delta, int finalNum, Text text)
        {
            gvoiceCtrl.PlayProcessAudio(processAudioType.CostMoney);
            text.transform.DOScale(new Vector3(1.5f, 1.5f, 1.0f), 0.5f).OnComplete(() =>
            {
                text.text = finalNum.ToString();
                // The copy is first created under the text so that (0, 17, 0) is measured from the
                // text. It is then reparented with its world position kept so it can drift 30
                // units up and fade over two seconds without scaling with the text.
                GameObject deltaNum = GameObject.Instantiate(text.gameObject, text.transform, false);
                deltaNum.transform.localScale = Vector3.one;
                deltaNum.transform.localPosition = new Vector3(0, 17, 0);
                deltaNum.transform.SetParent(text.transform.parent);
                Text deltaText = deltaNum.GetComponent<Text>();
                deltaText.text = (isadd ? "+" : "-") + Mathf.Abs(delta);
                if (isadd)
                {
                    deltaText.color = Color.red;
                }
                else
                {
                    deltaText.color = Color.green;
                }
                deltaNum.transform.DOLocalMove(deltaNum.transform.localPosition + new Vector3(0f, 30, 0f), 2f);
                deltaText.DOFade(0, 2f);
                text.transform.DOScale(Vector3.one, 0.5f).OnComplete(() =>
                 {
                     // A threaten count that reaches 0 hides the count, card and background once
                     // the text has shrunk back.
                     if (text.transform.name == "TextThreaten" && finalNum == 0)
                     {
                         text.gameObject.SetActive(false);
                         text.transform.parent.Find("ImageThreaten").gameObject.SetActive(false);
                         text.transform.parent.Find("ImageThreatenBg").gameObject.SetActive(false);
                     }
                 });
            });
        }

        /// <summary>
        /// Sets the count and its text with no animation and no visibility change. UpdateUI or the
        /// animated variant handles showing and hiding.
        /// </summary>
        internal void UpdatePlayerThreatenCards(int index, int count)
        {
            MillionsOfDollars_Data.Instance().playerDataList[index].threatenCardCount = count;
            Text threatenCardText = playerRoot.GetChild(index).Find("TextThreaten").GetComponent<Text>();
            threatenCardText.text = MillionsOfDollars_Data.Instance().playerDataList[index].threatenCardCount.ToString();
        }

        /// <summary>
        /// The panel's content comes from KickPanelControl.Init. The callback runs immediately
        /// rather than after a choice is made.
        /// </summary>
        internal void ShowChooseKickPanel(List<int> randomroles, Action callback = null)
        {
            ChangeTitle("踢出一种角色");
            chooseKick.GetComponent<MillionsOfDollars_KickPanelControl>().Init(randomroles);
            callback?.Invoke();
        }

        internal void HideChooseKickPanel()
        {
            if(chooseKick.gameObject.activeSelf)
            {
                chooseKick.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// With skip, only the callback runs. Otherwise each listed slot is marked out and set to
        /// Conflict, which dims it. Role cards are flipped for everyone but the local player, a
        /// title and voice line are chosen by role id and by isKick, and the callback runs after
        /// the four-second coroutine.
        /// </summary>
        internal void KickPlayer(List<int> roleList, int role, Action callback, bool skip = false, bool isKick = false)
        {
            if (skip)
            {
                callback?.Invoke();
                return;
            }

            foreach (int playerNum in roleList)
            {
                MillionsOfDollars_Data.Instance().playerDataList[playerNum].isOut = true;
                // The chained assignment stores Conflict in the data and passes the same value to
                // the display.
                int playerState = MillionsOfDollars_Data.Instance().playerDataList[playerNum].playerState = (int)PlayerState.Conflict;
                UpdatePlayerState(playerNum, playerState);
            }

            for (int i = 0; i < roleList.Count; i++)
            {
                // The local player's own card is already face up, so it is not flipped again.
                if (roleList[i] != MillionsOfDollars_Data.Instance().myIndex)
                {
                    AnimUpdatePlayerRole(roleList[i], role);
                }
            }

            if(isKick)
            {
                switch (role)
                {
                    case 1:
                        ChangeTitle(string.Format("白日鼠被出卖，出局"));
                        gvoiceCtrl.PlayProcessAudio(processAudioType.GaomizheOut);
                        break;
                    case 2:
                        ChangeTitle(string.Format("赤发鬼被出卖，出局"));
                        gvoiceCtrl.PlayProcessAudio(processAudioType.BaotuOut);
                        break;
                    case 3:
                        ChangeTitle(string.Format("入云龙被出卖，出局"));
                        gvoiceCtrl.PlayProcessAudio(processAudioType.SijiOut);
                        break;
                    case 4:
                        ChangeTitle(string.Format("托塔天王被出卖，出局"));
                        gvoiceCtrl.PlayProcessAudio(processAudioType.EgunOut);
                        break;
                    case 5:
                        ChangeTitle(string.Format("智多星被出卖，出局"));
                        gvoiceCtrl.PlayProcessAudio(processAudioType.MoushiOut);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (role)
                {
                    case 1:
                        ChangeTitle(string.Format("白日鼠重复，出局"));
                        gvoiceCtrl.PlayProcessAudio(processAudioType.GaomizheOut);
                        break;
                    case 2:
                        ChangeTitle(string.Format("赤发鬼重复，出局"));
                        gvoiceCtrl.PlayProcessAudio(processAudioType.BaotuOut);
                        break;
                    case 3:
                        ChangeTitle(string.Format("入云龙重复，出局"));
                        gvoiceCtrl.PlayProcessAudio(processAudioType.SijiOut);
                        break;
                    case 4:
                        ChangeTitle(string.Format("托塔天王重复，出局"));
                        gvoiceCtrl.PlayProcessAudio(processAudioType.EgunOut);
                        break;
                    case 5:
                        ChangeTitle(string.Format("智多星重复，出局"));
                        gvoiceCtrl.PlayProcessAudio(processAudioType.MoushiOut);
                        break;
                    default:
                        break;
                }
            }
            

            StartCoroutine(IkickPlayer(roleList, callback));
        }

        /// <summary>
        /// The waits total four seconds. The slots are dimmed again after the first 2.5 seconds,
        /// since AnimUpdatePlayerRole resets opacity from isOut when its flip ends. Because it is a
        /// coroutine on this object, deactivating the object cancels it and the callback never
        /// runs.
        /// </summary>
        private IEnumerator IkickPlayer(List<int> roleList, Action callback)
        {
            // 配音需要时间
            yield return new WaitForSeconds(2.5f);

            foreach (int i in roleList)                 
            {
                UpdataPlayerOut(playerRoot.GetChild(i));
            }

            // 给配音时间显示
            yield return new WaitForSeconds(1.5f);

            callback?.Invoke();
        }

        /// <summary>
        /// The state is stored before the animations start, so checks on gameState see the new
        /// value during the whole settlement.
        /// </summary>
        internal void RoundEnd(JsonData data, Action callback)
        {
            
            MillionsOfDollars_Data.Instance().gameState = (int)data["state"];

            StartCoroutine(IRoundEnd(data, callback));
        }

        /// <summary>
        /// Plays the settlement in a fixed order. Each section runs only when its JSON value is
        /// present. Most sections show a title, animate amounts and hold for 3.5 seconds using one
        /// reused wait instance.
        /// </summary>
        private IEnumerator IRoundEnd(JsonData data, Action callback)
        {
            gvoiceCtrl.PlayerBgAudio(bgAudioType.Fenzang);

            WaitForSeconds wait = new WaitForSeconds(3.5f);

            JsonData moushi = data["moushi"];
            if (moushi != null)
            {
                int add = (int)moushi["add"];

                ChangeTitle("因智多星存在，生辰纲增加200万");
                // Only the pot text is animated, to dollars + add. roundTargetData.dollars itself
                // is not changed here.
                AnimUpdateText(true, add, MillionsOfDollars_Data.Instance().roundTargetData.dollars + add, table.Find("TextDollars").GetComponent<Text>());

                yield return wait;
            }

            JsonData each = data["each"];
            if (each != null)
            {
                int add = (int)each["add"];
                int ticket = (int)each["ticket"];
                // "list" holds a JSON array as a string, so it is parsed a second time into player
                // indices.
                List<int> list = JsonMapper.ToObject<List<int>>((string)each["list"]);

                ChangeTitle("取回保证金");
                // Every listed player first gets the deposit back, then, after a wait, gains the
                // share add, both as deltas.
                for (int i = 0; i < list.Count; i++)
                {
                    UpdateOnePlayerDollars(list[i], ticket, 0, false);
                }
                yield return wait;

                ChangeTitle("分配赃款");
                for (int i = 0; i < list.Count; i++)
                {
                    UpdateOnePlayerDollars(list[i], add, 0, false);
                }
                yield return wait;
            }

            JsonData siji = data["siji"];
            if (siji != null)
            {
                int add = (int)siji["add"];
                int addindex = (int)siji["addindex"];
                int reduce = (int)siji["reduce"];
                List<int> reducelist = JsonMapper.ToObject<List<int>>((string)siji["reducelist"]);

                ChangeTitle("因入云龙存在，所有人给其支付100万");
                // addindex gains add, and each player in reducelist loses reduce, which is negated
                // because delta mode adds. Example: add 300 and reduce 100 over three payers gives
                // +300 to the receiver and -100 to each payer.
                UpdateOnePlayerDollars(addindex, add, 0, false);
                for (int i = 0; i < reducelist.Count; i++)
                {
                    UpdateOnePlayerDollars(reducelist[i], -reduce, 0, false);
                }
                yield return wait;
            }

            JsonData egunandbaotu = data["egunandbaotu"];
            if (egunandbaotu != null)
            {
                int egunindex = (int)egunandbaotu["egunindex"];
                int baotuindex = (int)egunandbaotu["baotuindex"];
                int stealmoney = (int)egunandbaotu["stealmoney"];

                // Moves stealmoney as a pair of deltas: plus on egunindex and minus on baotuindex.
                UpdateOnePlayerDollars(egunindex, stealmoney, 0, false);
                UpdateOnePlayerDollars(baotuindex, -stealmoney, 0, false);

                ChangeTitle("托塔天王从赤发鬼处偷取200万");
                yield return wait;
            }

            JsonData buffRole = data["buffrole"];
            if (buffRole != null)
            {
                int index = (int)buffRole["index"];
                // An index of -1 means no player gets the bonus. Only the title changes, but the
                // wait still applies.
                if (index != -1)
                {
                    int add = (int)buffRole["add"];
                    UpdateOnePlayerDollars(index, add, 0, false);
                    ChangeTitle("特殊人物在本次行动中额外获得100万");
                }
                else
                {
                    ChangeTitle("无特殊人物");
                }

                yield return wait;
            }

            // This section checks key presence instead of null. The count is the new total, so an
            // increase plays the flying threaten card.
            if (data.Keys.Contains("baotuindex"))
            {
                int index = (int)data["baotuindex"];
                int threatenCardCount = (int)data["threatencardcount"];

                UpdatePlayerThreatenCardCount(index, threatenCardCount);
                ChangeTitle(string.Format("{0}号玩家获得一张威胁卡", index + 1));
                yield return wait;
            }
            
            callback?.Invoke();
        }

        /// <summary>
        /// Stretches over the whole parent with transparent-black fill, as the last sibling so it
        /// draws on top and catches clicks. It has its own GraphicRaycaster. A clickable blocker
        /// runs onClick and then destroys itself; a non-clickable one must be destroyed by the
        /// caller from the returned object.
        /// </summary>
        public GameObject CreateBlocker(bool isClickable, Transform parent = null, Action onClick = null)
        {
            GameObject blocker = new GameObject("Blocker");

            RectTransform blockerRect = blocker.AddComponent<RectTransform>();
            if (parent == null)
            {
                blockerRect.SetParent(this.transform, false);
            }
            else
            {
                blockerRect.SetParent(parent, false);
            }
            blocker.transform.SetAsLastSibling();
            blockerRect.anchorMin = Vector3.zero;
            blockerRect.anchorMax = Vector3.one;
            blockerRect.sizeDelta = Vector2.zero;
            blocker.AddComponent<GraphicRaycaster>();
            Image blockerImage = blocker.AddComponent<Image>();
            blockerImage.color = new Color(0, 0, 0, 0.5f);

            if (isClickable)
            {
                Button blockerButton = blocker.AddComponent<Button>();
                blockerButton.onClick.AddListener(() =>
                {
                    if (onClick != null) onClick();

                    if (null != blocker)
                        GameObject.Destroy(blocker);
                });
            }

            return blocker;
        }

        /// <summary>
        /// Applies the same centre offset, (0.5 - pivot) * size, used for the threaten card, after
        /// converting the rect size through ScreenToWorldPoint relative to the screen centre. A
        /// centred pivot (0.5, 0.5) returns the transform's position unchanged. Camera.main must
        /// exist.
        /// </summary>
        public Vector3 GetPovitPosition(Transform trans)
        {
            Vector2 pivot = trans.GetComponent<RectTransform>().pivot;
            Vector2 size = trans.GetComponent<RectTransform>().rect.size;
            size = Camera.main.ScreenToWorldPoint(size + new Vector2(Screen.width / 2, Screen.height / 2));

            float x = (0.5f - pivot.x) * size.x + trans.position.x;
            float y = (0.5f - pivot.y) * size.y + trans.position.y;

            return new Vector3(x, y, 0);
        }

            /// <summary>
            /// 读取json文件
            /// </summary>
            /// <param name="strFileName"></param>
            /// <returns></returns>
        public string LoadJsonFile(string strFileName)
        {
            try
            {
                FileInfo file = new FileInfo(Application.persistentDataPath + "/" + strFileName + ".json");
                Debug.Log("file path : " + Application.persistentDataPath + "/" + strFileName + ".json");
                if (file.Exists)
                {
                    StreamReader reader = file.OpenText();
                    string data = reader.ReadToEnd();
                    reader.Close();
                    reader.Dispose();
                    data = data.Replace("\t", string.Empty);
                    data = data.Replace("\n", string.Empty);
                    Debug.Log(data);
                    return data;
                }
                Debug.Log("文件不存在");
                return null;
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
            return null;
        }

        /// <summary>
        /// Runs the callback after two seconds, unless this object is deactivated first, which
        /// stops the coroutine.
        /// </summary>
        public void Delayfinish(Action callback)
        {
            StartCoroutine(IDelayfinish(callback));
        }
        private IEnumerator IDelayfinish(Action callback)
        {
            yield return new WaitForSeconds(2f);
            callback?.Invoke();
        }

        /// <summary>
        /// 送礼动画
        /// </summary>
        public void StartModSendGiftAnim(ReceiveGiftData receiveGiftData)
        {
            Transform giftDlgTrans = this.transform.Find("ImageGift");
            if (giftDlgTrans == null)
                return;

            GiftDlg giftDlg = giftDlgTrans.GetComponent<GiftDlg>();
            Transform giftTrans = giftDlgTrans.transform.Find("BoomGiftInfo/ImageGiftInfos/Gift" + giftDlg.btn_click_index + "/Button" + giftDlg.btn_click_index).transform;

            int targetIndex = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(receiveGiftData.targetuserid);
            GiftAnimUtil.Instance().PlaySendGiftAnim(giftTrans.position, playerRoot.GetChild(targetIndex).Find("ButtonSkin").position, receiveGiftData.giftid);
        }

        /// <summary>
        /// 收礼动画
        /// </summary>
        public void PlayModGiftAnim(ReceiveGiftData receiveGiftData)
        {
            // A sender who is not in the room (index -1) is animated from the screen's top-right
            // corner instead of from a player slot.
            int targetIndex = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(receiveGiftData.targetuserid);

            int userIndex = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(receiveGiftData.userid);
            Vector3 targetPos = userIndex == -1 ? new Vector3(Screen.width, Screen.height, 0) : playerRoot.GetChild(userIndex).Find("ButtonSkin").position;

            GiftAnimUtil.Instance().PlayReceiveGiftAnim(targetPos, playerRoot.GetChild(targetIndex).Find("ButtonSkin").position, receiveGiftData.giftid);
        }

        /// <summary>
        /// The buttons are disabled before sending, so further clicks cannot send again while
        /// waiting for the next state update.
        /// </summary>
        public void OnClick_Insist()
        {
            if (MillionsOfDollars_Data.Instance().gameState != (int)GameState.Start)
            {
                return;
            }
            gvoiceCtrl.PlayClickAudio(clickAudioType.BtnClick);
            HideDiscussButtons();
            NetManager.Instance().netSendMsg.millionsOfDollars.ACTION_SEND((int)ActionType.Insist);
        }

        public void OnClick_ButtonQuit()
        {
            if (MillionsOfDollars_Data.Instance().gameState != (int)GameState.Start)
            {
                return;
            }
            gvoiceCtrl.PlayClickAudio(clickAudioType.BtnClick);
            HideDiscussButtons();
            NetManager.Instance().netSendMsg.millionsOfDollars.ACTION_SEND((int)ActionType.Quit);
        }

        /// <summary>
        /// Sibling 0 is always shown. Every other sibling index is compared directly with the
        /// enabled role ids, unlike ShowChooseRolePanel, which adds one. Example: with
        /// enableRoleList {1, 3}, siblings 0, 1 and 3 are shown.
        /// </summary>
        public void OnClick_Role()
        {
            if (MillionsOfDollars_Data.Instance().gameState != (int)GameState.Start)
            {
                return;
            }
            gvoiceCtrl.PlayClickAudio(clickAudioType.BtnClick);
            List<int> enableList = MillionsOfDollars_Data.Instance().enableRoleList;

            foreach (Transform child in transform.Find("RoleGrid/ImageBg"))
            {
                int index = child.GetSiblingIndex();
                if (index == 0)
                {
                    child.gameObject.SetActive(true);
                    continue;
                }
                if(enableList.FindIndex(i => i==index) == -1)
                {
                    child.gameObject.SetActive(false);
                }
                else
                {
                    child.gameObject.SetActive(true);
                }
            }
            transform.Find("RoleGrid").gameObject.SetActive(true);
        }

        public void OnClick_CloseRole()
        {
            transform.Find("RoleGrid").gameObject.SetActive(false);
        }

        public void OnClick_Attitude()
        {
            if (MillionsOfDollars_Data.Instance().gameState != (int)GameState.Start)
            {
                return;
            }
            gvoiceCtrl.PlayClickAudio(clickAudioType.BtnClick);
            transform.Find("AttitudeGrid").gameObject.SetActive(true);
        }

        public void OnClick_CloseAttitude()
        {
            transform.Find("AttitudeGrid").gameObject.SetActive(false);
        }

        /// <summary>
        /// For the local slot, only option 0 and the player's real role are offered. For other
        /// slots, every option is offered. Listeners are cleared on each opening so each button
        /// holds one handler, and cindex is captured per iteration. The tag is purely local:
        /// nothing is sent.
        /// </summary>
        public void OnClick_Tag(int index)
        {
            if (MillionsOfDollars_Data.Instance().gameState != (int)GameState.Start)
            {
                return;
            }
            gvoiceCtrl.PlayClickAudio(clickAudioType.BtnPopWindowClick);
            Transform tagGridTran = transform.Find("TagGrid");
            if(index == MillionsOfDollars_Data.Instance().myIndex)
            {
                foreach (Transform child in tagGridTran.Find("ImageBg"))
                {
                    int cindex = child.GetSiblingIndex();
                    int role = MillionsOfDollars_Data.Instance().playerDataList[index].role;
                    if (cindex == role || cindex == 0)
                    {
                        child.gameObject.SetActive(true);
                        Button button = child.GetComponent<Button>();
                        button.onClick.RemoveAllListeners();
                        button.onClick.AddListener(() =>
                        {
                            playerRoot.GetChild(index).Find("ImageRoleTag").GetComponent<Image>().sprite = roleSprites[cindex];
                            tagGridTran.gameObject.SetActive(false);
                        });
                    }
                    else
                    {
                        child.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                foreach (Transform child in tagGridTran.Find("ImageBg"))
                {
                    int cindex = child.GetSiblingIndex();
                    Button button = child.GetComponent<Button>();
                    child.gameObject.SetActive(true);
                    button.onClick.RemoveAllListeners();
                    button.onClick.AddListener(() =>
                    {
                        playerRoot.GetChild(index).Find("ImageRoleTag").GetComponent<Image>().sprite = roleSprites[cindex];
                        tagGridTran.gameObject.SetActive(false);
                    });
                }
            }
            tagGridTran.gameObject.SetActive(true);
        }

        public void OnClick_CloseTag()
        {
            transform.Find("TagGrid").gameObject.SetActive(false);
        }

        /// <summary>
        /// Sends the choice only. The icon on the player slot is drawn by UpdateDeclareRole.
        /// </summary>
        public void OnClick_RoleList(int index)
        {
            if (MillionsOfDollars_Data.Instance().gameState != (int)GameState.Start)
            {
                return;
            }
            gvoiceCtrl.PlayClickAudio(clickAudioType.BtnPopWindowClick);
            transform.Find("RoleGrid").gameObject.SetActive(false);
            NetManager.Instance().netSendMsg.millionsOfDollars.DECLARE_ROLE_SEND(index);
        }

        /// <summary>
        /// Sends the chosen attitude id. The slot icon is drawn by UpdateDeclareAttitude.
        /// </summary>
        public void OnClick_AttitudeList(int index)
        {
            if (MillionsOfDollars_Data.Instance().gameState != (int)GameState.Start)
            {
                return;
            }
            gvoiceCtrl.PlayClickAudio(clickAudioType.BtnPopWindowClick);
            transform.Find("AttitudeGrid").gameObject.SetActive(false);
            NetManager.Instance().netSendMsg.millionsOfDollars.DECLARE_ATTITUDE_SEND(index);
        }

        /// <summary>
        /// Deactivating this object stops every coroutine it started. Leaving the room is requested
        /// only in watch mode, and runMode is reset to Online before FinishGame, so Awake decides
        /// watch mode again on the next entry.
        /// </summary>
        public void OnClick_Return()
        {
            gvoiceCtrl.PlayClickAudio(clickAudioType.BtnReturn);

            Dominion_Data.Instance().ResetData();
            this.gameObject.SetActive(false);
            NetManager.Instance().userData.bIsPlaying = false;
            if (MillionsOfDollars_Data.Instance().runMode == RunMode.Watch)
            {
                NetManager.Instance().RequestLeaveRoom();
            }
            MillionsOfDollars_Data.Instance().runMode = RunMode.Online;
            CommonFunc.FinishGame();
        }

        public void OnClick_Explain()
        {
            gvoiceCtrl.PlayClickAudio(clickAudioType.BtnExplain);
            explain.gameObject.SetActive(true);
        }

        public void OnClick_CloseExplainPanel()
        {
            explain.gameObject.SetActive(false);
        }

        public void OnClick_Chat()
        {
            // The chat dialog is parented under the path CommonFunc reports for the current scene.
            string parentPath = CommonFunc.GetChatParentPathInScene();
            CommonFunc.ShowChatDlg(parentPath);
        }

        public void OnClick_Test()
        {
            // Re-reads the speak status of every room member into the speaker icons.
            RefreshSpeakerStatus();
        }

        /// <summary>
        /// Clearing the static flag lets the next instance's Awake run the run-mode setup again.
        /// </summary>
        private void OnDestroy()
        {
            gameModeInited = false;
        }
    }

}
