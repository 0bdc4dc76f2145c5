/*
 * Runs the Avalon game screen: it sets up the header, mission counts, player seats and prompts,
 * and turns server-driven game steps into on-screen panels and player choices. Other code reaches
 * it through the static Instance lookup and calls methods such as StartCountDown,
 * LeaderChooseMember, ShowPanelVote and ShowGameResult as the game moves on. These methods read
 * shared state from Avalon_Data and NetManager.Instance().userData. Player picks go back to the
 * server through OnClick_Confirm. Panels are cloned from prefab fields and renamed to the prefab's
 * name, so a later step can find and destroy the earlier panel by that name. A single countdown
 * coroutine at a time also switches the whole root's input on and off through its CanvasGroup.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

namespace Avalon
{
    /// <summary>
    /// Also holds the JSON player shape for the result screen and helpers for blockers, pivot
    /// positions, local JSON files and gift animations.
    /// </summary>
    public class Avalon_GameRootControl : MonoBehaviour
    {
        public Transform top;
        /// <summary>
        /// Must carry a Text component; StartCountDown and CountDown write the remaining seconds
        /// into it.
        /// </summary>
        public Transform textRoundTime;
        public Transform bottom;
        /// <summary>
        /// Each child is one seat, and its sibling index is used as the seat index by the icon,
        /// offline, role and gift methods.
        /// </summary>
        public Transform playerRoot;
        public Transform gameEnd;
        /// <summary>
        /// Shown and hidden only by OnClick_Explain and OnClick_CloseExplain.
        /// </summary>
        public Transform explain;

        [Space]
        public GameObject panelVote;
        public GameObject panelVoteResult;
        public GameObject panelActionVote;
        public GameObject panelSpeakTurn;
        public GameObject panelActionVoteResult;
        public GameObject panelAssassinResult;

        [Space]
        public GameObject panelActionVoteResultGray;

        [Space]
        public Sprite[] endBgs;
        [Space]
        public Sprite[] missionSprites;

        /// <summary>
        /// Cached by Instance() after the first successful scene lookup.
        /// </summary>
        private static Avalon_GameRootControl instance = null;
        /// <summary>
        /// Static, so it outlives this component; Awake skips InitGameMode while it is true, and
        /// OnDestroy clears it so the next game screen sets up again.
        /// </summary>
        public static bool gameModeInited = false;

        /// <summary>
        /// Handle to the running CountDown coroutine, kept so a new countdown or the game result
        /// can stop the old one first.
        /// </summary>
        private Coroutine iCountDown;

        /// <summary>
        /// Shape that LitJson fills from the result's "players" array; it maps by member name, so
        /// seatnum and nickname must match the JSON keys.
        /// </summary>
        public class Players
        {
            public int seatnum;
            public string nickname;
        }

        /// <summary>
        /// Lazily finds the component on the "Canvas/GameRoot" object and caches it; returns null
        /// while that object does not exist.
        /// </summary>
        public static Avalon_GameRootControl Instance()
        {
            if (null == instance)
            {
                GameObject obj = GameObject.Find("Canvas/GameRoot");
                if (obj)
                {
                    instance = GameObject.Find("Canvas/GameRoot").GetComponent<Avalon_GameRootControl>();
                }
            }

            return instance;
        }

        private void Awake()
        {
            if (CommonFunc.IsiPhoneX())
            {
                // On an iPhone X layout the root's sizeDelta is set to (0, -120); for a rect
                // stretched to its parent this makes it 120 units shorter than the parent.
                GetComponent<RectTransform>().sizeDelta = new Vector2(0, -120);
            }

            if (!gameModeInited)
            {
                InitGameMode();
            }
        }

        void ShowGuide()
        {
            transform.Find("Guide").gameObject.SetActive(true);
        }

        // Use this for initialization
        void Start()
        {
            //top
            top.Find("ButtonReturn").GetComponent<Button>().onClick.AddListener(OnClick_Return);
        }

        public void InitGameMode()
        {
            // Watchers get a return button. Players lose it and instead see the guide once per
            // device, tracked by the "AvalonGuide" PlayerPrefs flag.
            if (Avalon_Data.Instance().runMode == RunMode.Watch)
            {
                top.Find("ButtonReturn").gameObject.SetActive(true);
                gameModeInited = true;
            }
            else
            {
                top.Find("ButtonReturn").gameObject.SetActive(false);
                gameModeInited = true;
                // The flag is written before the guide shows, so closing the app mid-guide still
                // counts as seen.
                if (PlayerPrefs.HasKey("AvalonGuide") && PlayerPrefs.GetInt("AvalonGuide") == 1)
                {
                    return;
                }

                PlayerPrefs.SetInt("AvalonGuide", 1);
                ShowGuide();
            }
        }

        /// <summary>
        /// Sets the role roster text and mission team sizes for a player count from 5 to 9; any
        /// other count leaves both unchanged.
        /// </summary>
        public void InitMainUI(int count)
        {
            switch (count)
            {
                case 5:
                    top.Find("TextRoles").GetComponent<Text>().text = "好人：梅林，派西维尔，忠臣 *1\n坏人：莫甘娜，刺客";
                    InitMission(Avalon_Data.Instance().MemberRequire_5);
                    break;
                case 6:
                    top.Find("TextRoles").GetComponent<Text>().text = "好人：梅林，派西维尔，忠臣 *2\n坏人：莫甘娜，刺客";
                    InitMission(Avalon_Data.Instance().MemberRequire_6);
                    break;
                case 7:
                    top.Find("TextRoles").GetComponent<Text>().text = "好人：梅林，派西维尔，忠臣 *2\n坏人：莫甘娜，内奸，刺客";
                    InitMission(Avalon_Data.Instance().MemberRequire_7);
                    break;
                case 8:
                    top.Find("TextRoles").GetComponent<Text>().text = "好人：梅林，派西维尔，忠臣 *3\n坏人：莫甘娜，刺客，爪牙";
                    InitMission(Avalon_Data.Instance().MemberRequire_8);
                    break;
                case 9:
                    top.Find("TextRoles").GetComponent<Text>().text = "好人：梅林，派西维尔，忠臣 *3\n坏人：黑老大，莫甘娜，内奸，刺客";
                    InitMission(Avalon_Data.Instance().MemberRequire_8);
                    break;
            }
        }

        /// <summary>
        /// Writes one number per child of MissionCountGrid, so the array needs at least as many
        /// entries as the grid has children.
        /// </summary>
        private void InitMission(int[] MemberRequire)
        {
            var missionCountGrid = bottom.Find("MissionCountGrid");
            for (int i = 0; i < missionCountGrid.childCount; i++)
            {
                missionCountGrid.GetChild(i).GetComponent<Text>().text = MemberRequire[i].ToString();
            }
        }

        public void ChangeTitle(string title)
        {
            bottom.Find("TextProcessTip").GetComponent<Text>().text = title;
        }

        /// <summary>
        /// Only the seat whose sibling index equals index shows the speak icon; passing -1 or an
        /// index past the last seat hides it on every seat.
        /// </summary>
        public void ShowPlayerSpeakIcon(int index)
        {
            foreach (Transform child in playerRoot)
            {
                if (child.GetSiblingIndex() == index)
                {
                    child.Find("ImageSpeak").gameObject.SetActive(true);
                }
                else
                {
                    child.Find("ImageSpeak").gameObject.SetActive(false);
                }
            }
        }

        public void ShowMakerIcon()
        {
            // The maker's seat is its position in the room member list; if makerId is not in that
            // list, index is -1 and no seat shows the leader icon.
            int index = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(Avalon_Data.Instance().makerId);
            foreach (Transform child in playerRoot)
            {
                if (child.GetSiblingIndex() == index)
                {
                    child.Find("ImageLeader").gameObject.SetActive(true);
                }
                else
                {
                    child.Find("ImageLeader").gameObject.SetActive(false);
                }
            }
        }

        public void RefreshOffline()
        {
            List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
            // With no member data the offline markers are left as they are.
            if (roomMemberDataList == null || roomMemberDataList.Count == 0)
            {
                return;
            }

            // Only the first playerCount seats are checked, and each is matched by seatNum rather
            // than by list position; a seat with no matching member keeps its current marker.
            for (int i = 0; i < Avalon_Data.Instance().playerCount; i++)
            {
                Transform item = playerRoot.GetChild(i);
                Transform offline = item.Find("OfflineImage");
                RoomMemberData data = roomMemberDataList.Find(m => { return m.seatNum == i; });
                if (data != null)
                {
                    offline.gameObject.SetActive(data.offLine);
                }
            }
        }

        public void ClearConfirmUI()
        {
            foreach (Transform child in playerRoot)
            {
                child.GetComponent<Avalon_PlayerItemControl>().ClearChoose();
            }

            Transform btnConfirm = bottom.Find("ButtonConfirm");
            btnConfirm.gameObject.SetActive(false);
        }

        /// <summary>
        /// Stops the countdown without resetting the text or the input state; ShowGameResult uses
        /// this before restoring input itself.
        /// </summary>
        private void StopCountDown()
        {
            if (null != iCountDown)
            {
                StopCoroutine(iCountDown);
            }
        }

        /// <summary>
        /// Input is switched on at the start of every countdown. A timenum of 0 clears the label
        /// and starts no coroutine, so any earlier countdown is simply stopped.
        /// </summary>
        public void StartCountDown(int timenum, int userid)
        {
            ActiveInput(true);
            if (null != iCountDown)
            {
                StopCoroutine(iCountDown);
            }
            Text text = textRoundTime.GetComponent<Text>();

            if (timenum == 0)
            {
                text.text = null;
            }
            else
            {
                text.text = timenum.ToString();
                // Only the user whose turn it is gets the five-second warning sound and has input
                // blocked when time runs out.
                bool self = userid == NetManager.Instance().userData.userid;
                iCountDown = StartCoroutine(CountDown(timenum, text, self));
            }
        }

        /// <summary>
        /// Counts down by at most one per frame, once more than a second has passed since the last
        /// tick. For example, timenum 10 shows 10, then 9 after just over a second, and so on down
        /// to 0 after roughly ten seconds.
        /// </summary>
        private IEnumerator CountDown(int timenum, Text text, bool self)
        {
            float startTime = Time.time;
            int lastTime = timenum;
            while (lastTime > 0)
            {
                yield return null;

                // startTime restarts at the current frame time rather than adding one second, so
                // each tick lasts at least a full second.
                if (Time.time - startTime > 1f)
                {
                    startTime = Time.time;
                    lastTime--;

                    if (lastTime == 5 && self)
                    {
                        GetComponent<Avalon_GVoiceControl>().PlayCountDownMusic();
                    }

                    text.text = lastTime.ToString();
                }
            }

            if (self)
            {
                ActiveInput(false);
            }
        }

        /// <summary>
        /// Blocking raycasts on the root's CanvasGroup turns clicks on or off for the whole game
        /// screen at once; the value is only written when it changes.
        /// </summary>
        public void ActiveInput(bool v)
        {
            CanvasGroup group = transform.GetComponent<CanvasGroup>();
            if (group.blocksRaycasts != v)
            {
                transform.GetComponent<CanvasGroup>().blocksRaycasts = v;
            }
        }

        /// <summary>
        /// Builds what this player may see of everyone's identity from the full identity list,
        /// keeping the player's own entry at myIndex. Every seat they may not identify becomes 9,
        /// and the result is handed to the seat control.
        /// </summary>
        public void ConfirmRoles(List<int> identities, int myIdentitiy, int myIndex)
        {
            // Works on a copy, so the caller's identities list is not changed.
            List<int> temp = new List<int>(identities);
            switch (myIdentitiy)
            {
                // With own identity 3, seats holding 5, 7, 6 or 2 are shown as 2 and all others as
                // 9. For example, [1,3,5,6,1] with myIndex 1 becomes [9,3,2,2,9].
                case 3:
                    for (int i = 0; i < temp.Count; i++)
                    {
                        if (i == myIndex)
                        {
                            continue;
                        }

                        if (temp[i] == 5 || temp[i] == 7 || temp[i] == 6 || temp[i] == 2)
                        {
                            temp[i] = 2;
                        }
                        else
                        {
                            temp[i] = 9;
                        }
                    }
                    break;
                // With own identity 4, seats holding 3 or 5 are shown as 10 and all others as 9,
                // so the two are not told apart.
                case 4:
                    for (int i = 0; i < temp.Count; i++)
                    {
                        if (i == myIndex)
                        {
                            continue;
                        }

                        if (temp[i] == 3 || identities[i] == 5)
                        {
                            temp[i] = 10;
                        }
                        else
                        {
                            temp[i] = 9;
                        }
                    }
                    break;
                case 1:
                    for (int i = 0; i < temp.Count; i++)
                    {
                        if (i == myIndex)
                        {
                            continue;
                        }

                        temp[i] = 9;
                    }
                    break;
                // Identities 2, 5, 6 and 8 see each other among 2, 5, 6 and 8 as 2; identity 7 is
                // left out of this set, and identity 7 itself sees no one.
                case 2:
                case 5:
                case 6:
                case 8:
                    for (int i = 0; i < temp.Count; i++)
                    {
                        if (i == myIndex)
                        {
                            continue;
                        }

                        if (temp[i] == 5 || temp[i] == 8 || temp[i] == 6 || temp[i] == 2)
                        {
                            temp[i] = 2;
                        }
                        else
                        {
                            temp[i] = 9;
                        }
                    }
                    break;
                case 7:
                    for (int i = 0; i < temp.Count; i++)
                    {
                        if (i == myIndex)
                        {
                            continue;
                        }

                        temp[i] = 9;
                    }
                    break;
                // Any other identity, including one not listed, gets 9 on every seat, its own
                // included.
                default:
                    for (int i = 0; i < temp.Count; i++)
                    {
                        temp[i] = 9;
                    }
                    break;
            }
            playerRoot.GetComponent<Avalon_PlayerRootControl>().InitRoles(temp);
        }

        /// <summary>
        /// Sets up team picking: the confirm button sends a team proposal (type 1). Each seat's
        /// choose callback shares one counter, so the button appears only when exactly the required
        /// number of seats is chosen.
        /// </summary>
        public void LeaderChooseMember()
        {
            Button confirmButton = bottom.Find("ButtonConfirm").GetComponent<Button>();
            confirmButton.onClick.RemoveAllListeners();
            confirmButton.onClick.AddListener(() =>
            {
                OnClick_Confirm(1);
            });

            int count = Avalon_Data.Instance().GetMemberCount();
            Debug.Log("count : " + count);
            ChangeTitle("正在选择执行队伍的队员");

            // Captured by every seat's callback, so all seats count into one total; calling this
            // method again replaces the callbacks and starts a new count at 0.
            int chooseCount = 0;
            foreach (Transform child in playerRoot)
            {
                Avalon_PlayerItemControl item = child.GetComponent<Avalon_PlayerItemControl>();
                item.ChooseMemBerCallback = (bool active) =>
                {
                    // active is true when the seat is already chosen, so this branch is a
                    // deselect; it always succeeds and hides the button if the total drops below
                    // the team size.
                    if (active)
                    {
                        chooseCount--;
                        if (chooseCount < count)
                        {
                            confirmButton.gameObject.SetActive(false);
                        }
                        return true;
                    }
                    else
                    {
                        // A new pick is accepted only while below the team size. For example, with
                        // count 3 the third pick shows the button and a fourth returns false.
                        if (chooseCount < count)
                        {
                            chooseCount++;
                            if (chooseCount == count)
                            {
                                confirmButton.gameObject.SetActive(true);
                            }
                            else
                            {
                                confirmButton.gameObject.SetActive(false);
                            }

                            return true;
                        }

                        return false;
                    }
                };
            }
        }

        /// <summary>
        /// memberList holds 0-based seats and is incremented in place to 1-based numbers, so the
        /// caller's list is changed too.
        /// </summary>
        public void ShowPanelVote(int teammakerId, List<int> memberList)
        {
            GameObject panel = UnityEngine.Object.Instantiate(panelVote, transform, false);
            panel.name = panelVote.name;

            int index = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(teammakerId);
            for (int i = 0; i < memberList.Count; i++)
            {
                memberList[i]++;
            }
            string[] members = Array.ConvertAll(memberList.ToArray(), i => i.ToString());
            string message = string.Format("{0}号玩家提议由:\n{1}号玩家组成队伍\n超过半数同意则组队成功", index + 1, string.Join(",", members));
            panel.GetComponent<Avalon_PanelVote>().ShowPanel(message);
        }

        /// <summary>
        /// The pending vote panel is found by the prefab name given to it in ShowPanelVote and
        /// destroyed before the result appears.
        /// </summary>
        public void ShowPanelVoteResult(int result, int makerIndex, List<int> memberList, List<int> agreeList, List<int> disagreeList, Action callback)
        {
            Transform trans = transform.Find(panelVote.name);
            if (trans != null)
            {
                Destroy(trans.gameObject);
            }

            GameObject panel = UnityEngine.Object.Instantiate(panelVoteResult, transform, false);
            panel.name = panelVoteResult.name;

            string makerMessage = string.Format("{0}号玩家提议由:", makerIndex + 1);
            // memberList, agreeList and disagreeList are all turned to 1-based numbers in place.
            for (int i = 0; i < memberList.Count; i++)
            {
                memberList[i]++;
            }
            string[] members = Array.ConvertAll(memberList.ToArray(), i => i.ToString());
            string teamMessage = string.Format("{0}号玩家组成队伍", string.Join(",", members));
            string message = string.Format("{0}\n{1}", makerMessage, teamMessage);
            // The approve and reject lines are only added when that list has entries.
            if (agreeList.Count > 0)
            {
                for (int i = 0; i < agreeList.Count; i++)
                {
                    agreeList[i]++;
                }
                string[] agreedList = Array.ConvertAll(agreeList.ToArray(), i => i.ToString());
                message += string.Format("\n{0}号玩家赞成", string.Join(",", agreedList));
            }
            if (disagreeList.Count > 0)
            {
                for (int i = 0; i < disagreeList.Count; i++)
                {
                    disagreeList[i]++;
                }
                string[] disagreedList = Array.ConvertAll(disagreeList.ToArray(), i => i.ToString());
                message += string.Format("\n{0}号玩家反对", string.Join(",", disagreedList));
            }
            panel.GetComponent<Avalon_PanelVoteResult>().ShowPanel(result, message, callback);
        }

        /// <summary>
        /// Shows the round, the team size and how many fail cards sink this mission, all read from
        /// Avalon_Data at the time of the call.
        /// </summary>
        public void ShowPanelActionVote()
        {
            GameObject panel = UnityEngine.Object.Instantiate(panelActionVote, transform, false);
            panel.name = panelActionVote.name;

            string roundString = string.Format("第{0}轮", Avalon_Data.Instance().round);
            string memberCountString = string.Format("{0}人任务", Avalon_Data.Instance().GetMemberCount());
            string failCountString = string.Format("{0}张反对票则任务失败", Avalon_Data.Instance().GetFailCount());
            string message = string.Format("{0}\n{1}\n{2}", roundString, memberCountString, failCountString);
            panel.GetComponent<Avalon_PanelActionVote>().ShowPanel(message);
        }

        public void ShowPanelSpeakTurn()
        {
            GameObject panel = UnityEngine.Object.Instantiate(panelSpeakTurn, transform, false);
            panel.name = panelSpeakTurn.name;
        }

        /// <summary>
        /// Replaces the open action-vote panel, found by name, with the result panel; memberList is
        /// turned to 1-based numbers in place like the other panels.
        /// </summary>
        public void ShowActionVoteResult(int result, int makerIndex, List<int> memberList, int agreeCount, int disagreeCount, Action callback)
        {
            Transform trans = transform.Find(panelActionVote.name);
            if (trans != null)
            {
                Destroy(trans.gameObject);
            }

            GameObject panel = UnityEngine.Object.Instantiate(panelActionVoteResult, transform, false);
            panel.name = panelActionVoteResult.name;

            string roundString = string.Format("第{0}局", Avalon_Data.Instance().round);
            for (int i = 0; i < memberList.Count; i++)
            {
                memberList[i]++;
            }
            string[] members = Array.ConvertAll(memberList.ToArray(), i => i.ToString());
            string makerString = string.Format("{0}号玩家提议由\n{1}号玩家组成队伍", makerIndex + 1, string.Join(",", members));
            string voteString = string.Format("赞成：{0}， 反对：{1}", agreeCount, disagreeCount);
            string message = string.Format("{0}\n{1}\n{2}", roundString, makerString, voteString);
            panel.GetComponent<Avalon_PanelActionVoteResult>().ShowPanel(result, message, callback, true);
        }

        /// <summary>
        /// Shows who tried to kill whom with a success or fail image, then removes the panel and
        /// calls callback after three seconds.
        /// </summary>
        public void ShowAssassinResult(bool isSuccess, int fromIndex, int toIndex, Action callback)
        {
            GameObject panel = UnityEngine.Object.Instantiate(panelAssassinResult, transform, false);
            panel.name = panelAssassinResult.name;
            panel.transform.Find("Text").GetComponent<Text>().text = string.Format("{0}号玩家刺杀{1}号玩家", fromIndex + 1, toIndex + 1);
            if (isSuccess)
            {
                panel.transform.Find("ImageSuccess").gameObject.SetActive(true);
            }
            else
            {
                panel.transform.Find("ImageFail").gameObject.SetActive(true);
            }

            StartCoroutine(DestroyAssassinResult(panel, callback));
        }

        /// <summary>
        /// Runs on this component, so the panel removal and callback wait on this root's coroutine.
        /// </summary>
        IEnumerator DestroyAssassinResult(GameObject AssassinResult, Action callback)
        {
            yield return new WaitForSeconds(3.0f);
            UnityEngine.Object.Destroy(AssassinResult);

            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Fills the end screen from the server result. It sets the win or lose art and sound,
        /// wires the return, share and reward buttons, writes this user's rewards, and lists each
        /// seat by identity with nickname and 1-based seat number.
        /// </summary>
        public void ShowGameResult(JsonData data, Action callback)
        {
            // Stops any running countdown and restores input, since a countdown may have blocked
            // clicks for the local player.
            StopCountDown();
            ActiveInput(true);

            int wintype = (int)data["wintype"];
            // playerroles is a list indexed by seat; IndexOf below finds the first seat holding
            // each identity.
            List<int> playerIdentity = JsonMapper.ToObject<List<int>>(data["playerroles"].ToJson());
            gameEnd.gameObject.SetActive(true);

            Transform imgBg = gameEnd.Find("ImageBg");
            if (wintype == 1)
            {
                GetComponent<Avalon_GVoiceControl>().PlayAudio(audioType.LoyalWin, null);
                imgBg.GetComponent<Image>().sprite = endBgs[0];
                imgBg.Find("TiTle/ImageLoyalWin").gameObject.SetActive(true);
            }
            else
            {
                GetComponent<Avalon_GVoiceControl>().PlayAudio(audioType.LackeyWin, null);
                imgBg.GetComponent<Image>().sprite = endBgs[1];
                imgBg.Find("TiTle/ImageLoyalLose").gameObject.SetActive(true);
            }

            imgBg.Find("Buttons/ButtonReturn").GetComponent<Button>().onClick.AddListener(() =>
            {
                this.gameObject.SetActive(false);
                NetManager.Instance().userData.bIsPlaying = false;
                CommonFunc.FinishGame();
            });

            //分享
            imgBg.Find("Buttons/ButtonShare").GetComponent<Button>().onClick.AddListener(() =>
            {
                Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);

                GlobalListener globalListener = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
                globalListener.ShareSDK_ShareScore();
            });

            if (Avalon_Data.Instance().runMode == RunMode.Online)
            {
                //看广告
                bool isLoyal = (Avalon_Data.Instance().myRole == 3
                    || Avalon_Data.Instance().myRole == 4
                    || Avalon_Data.Instance().myRole == 1);
                if ((wintype == 1 && isLoyal) || ((wintype == 2 || wintype == 3) && !isLoyal))
                {
                    if (CommonFunc.CouldPlayAdInGame(true))
                    {
                        Debug.Log("show1");

                        Button buttonDiamond = imgBg.Find("Buttons/ButtonDiamond").GetComponent<Button>();
                        buttonDiamond.gameObject.SetActive(true);
                        buttonDiamond.onClick.AddListener(() =>
                        {
                            CommonFunc.PlayAdsInGame(true, buttonDiamond.gameObject);
                        });
                    }
                }
                else
                {
                    if (CommonFunc.CouldPlayAdInGame(false))
                    {
                        Debug.Log("show2");

                        Button buttonProtect = imgBg.Find("Buttons/ButtonProtect").GetComponent<Button>();
                        buttonProtect.gameObject.SetActive(true);
                        buttonProtect.onClick.AddListener(() =>
                        {
                            CommonFunc.PlayAdsInGame(false, buttonProtect.gameObject);
                        });
                    }
                }
            }

            // Rewards are read from keys suffixed with this user's id; a missing key leaves that
            // label's text null.
            if (Avalon_Data.Instance().runMode == RunMode.Online)
            {
                string userid = NetManager.Instance().userData.userid.ToString();
                string[] award = new string[3];
                if (data.Keys.Contains("exp_" + userid))
                {
                    int exp = (int)data["exp_" + userid];
                    award[0] = "+" + exp;
                }
                if (data.Keys.Contains("gold_" + userid))
                {
                    int gold = (int)data["gold_" + userid];
                    // Non-negative values get a leading plus. For example, 20 shows "+20", 0 shows
                    // "+0" and -5 shows "-5"; exp is always prefixed with a plus.
                    award[1] = (Mathf.Abs(gold) == gold ? "+" : string.Empty) + gold;
                }
                if (data.Keys.Contains("stand_" + userid))
                {
                    int gold = (int)data["stand_" + userid];
                    award[2] = (Mathf.Abs(gold) == gold ? "+" : string.Empty) + gold;
                }

                imgBg.Find("Goods/TextExp").GetComponent<Text>().text = award[0];
                imgBg.Find("Goods/TextGold").GetComponent<Text>().text = award[1];
                imgBg.Find("Goods/TextStand").GetComponent<Text>().text = award[2];
            }

            //识别忠诚
            List<Players> playerList = JsonMapper.ToObject<List<Players>>(data["players"].ToJson());

            // Slots LoyalItem0 and LoyalItem1 hold identities 3 and 4; seats are shown as "0" plus
            // the 1-based number, so seat 2 reads "03".
            int merlin = playerIdentity.IndexOf(3);
            if (merlin != -1)
            {
                imgBg.Find("LoyalItem0/TextNickName").GetComponent<Text>().text = playerList.Find(p => p.seatnum == merlin).nickname;
                imgBg.Find("LoyalItem0/TextIndex").GetComponent<Text>().text = string.Format("0{0}", merlin + 1);
            }

            int percivale = playerIdentity.IndexOf(4);
            if (percivale != -1)
            {
                imgBg.Find("LoyalItem1/TextNickName").GetComponent<Text>().text = playerList.Find(p => p.seatnum == percivale).nickname;
                imgBg.Find("LoyalItem1/TextIndex").GetComponent<Text>().text = string.Format("0{0}", percivale + 1);
            }

            // Every seat holding 1 goes into the next slot from LoyalItem2 up. For example, 1s at
            // seats 0 and 4 fill LoyalItem2 with "01" and LoyalItem3 with "05".
            List<int> loyalList = new List<int>();
            for (int i = 0; i < playerIdentity.Count; i++)
            {
                if (playerIdentity[i] == 1)
                {
                    loyalList.Add(i);
                }
            }
            for (int i = 0; i < loyalList.Count; i++)
            {
                Transform item = imgBg.Find(string.Format("LoyalItem{0}", i + 2));
                item.gameObject.SetActive(true);
                item.Find("TextNickName").GetComponent<Text>().text = playerList.Find(p => p.seatnum == loyalList[i]).nickname;
                item.Find("TextIndex").GetComponent<Text>().text = string.Format("0{0}", loyalList[i] + 1);
            }

            // Lackey slots follow a fixed order: identity 5 in slot 0, 8 in slot 1, 6 in slot 2, 7
            // in slot 3 and 2 in slot 4. Slots 1, 3 and 4 are switched on here only when that
            // identity is present.
            int morgana = playerIdentity.IndexOf(5);
            if (morgana != -1)
            {
                imgBg.Find("LackeyItem0/TextNickName").GetComponent<Text>().text = playerList.Find(p => p.seatnum == morgana).nickname;
                imgBg.Find("LackeyItem0/TextIndex").GetComponent<Text>().text = string.Format("0{0}", morgana + 1);
            }

            int modred = playerIdentity.IndexOf(8);
            if (modred != -1)
            {
                imgBg.Find("LackeyItem1").gameObject.SetActive(true);
                imgBg.Find("LackeyItem1/TextNickName").GetComponent<Text>().text = playerList.Find(p => p.seatnum == modred).nickname;
                imgBg.Find("LackeyItem1/TextIndex").GetComponent<Text>().text = string.Format("0{0}", modred + 1);
            }

            int assassin = playerIdentity.IndexOf(6);
            if (assassin != -1)
            {
                imgBg.Find("LackeyItem2/TextNickName").GetComponent<Text>().text = playerList.Find(p => p.seatnum == assassin).nickname;
                imgBg.Find("LackeyItem2/TextIndex").GetComponent<Text>().text = string.Format("0{0}", assassin + 1);
            }

            int oberyn = playerIdentity.IndexOf(7);
            if (oberyn != -1)
            {
                imgBg.Find("LackeyItem3").gameObject.SetActive(true);
                imgBg.Find("LackeyItem3/TextNickName").GetComponent<Text>().text = playerList.Find(p => p.seatnum == oberyn).nickname;
                imgBg.Find("LackeyItem3/TextIndex").GetComponent<Text>().text = string.Format("0{0}", oberyn + 1);
            }

            int lackey = playerIdentity.IndexOf(2);
            if (lackey != -1)
            {
                imgBg.Find("LackeyItem4").gameObject.SetActive(true);
                imgBg.Find("LackeyItem4/TextNickName").GetComponent<Text>().text = playerList.Find(p => p.seatnum == lackey).nickname;
                imgBg.Find("LackeyItem4/TextIndex").GetComponent<Text>().text = string.Format("0{0}", lackey + 1);
            }
        }

        /// <summary>
        /// At the kill step, players holding 5, 8, 6, 2 or 7 get mic and speaker opened, when the
        /// voice component exists; only identity 6 also gets the target picker.
        /// </summary>
        public void KillMeiLin()
        {
            //杀手麦，下一步逻辑
            if (Avalon_Data.Instance().myRole == 5
            || Avalon_Data.Instance().myRole == 8
            || Avalon_Data.Instance().myRole == 6
            || Avalon_Data.Instance().myRole == 2
            || Avalon_Data.Instance().myRole == 7)
            {
                Avalon_GVoiceControl gVoice = GetComponent<Avalon_GVoiceControl>();
                if (gVoice)
                {
                    gVoice.OpenMic();
                    gVoice.OpenSpeaker();
                }
            }

            if (Avalon_Data.Instance().myRole == 6)
            {
                ShowAssassin();
            }
        }

        /// <summary>
        /// Sets the confirm button to send the kill choice (type 2). Unlike team picking, there is
        /// no count limit: any pick shows the button and any deselect hides it.
        /// </summary>
        private void ShowAssassin()
        {
            Button confirmButton = bottom.Find("ButtonConfirm").GetComponent<Button>();
            confirmButton.onClick.RemoveAllListeners();
            confirmButton.onClick.AddListener(() =>
            {
                OnClick_Confirm(2);
            });

            ChangeTitle("选择刺杀的目标");

            foreach (Transform child in playerRoot)
            {
                Avalon_PlayerItemControl item = child.GetComponent<Avalon_PlayerItemControl>();
                item.ChooseMemBerCallback = (bool active) =>
                {
                    if (active)
                    {
                        confirmButton.gameObject.SetActive(false);
                        return true;
                    }
                    else
                    {
                        confirmButton.gameObject.SetActive(true);
                        return true;
                    }
                };
            }
        }

        /// <summary>
        /// Sets one mission icon per recorded result, in order; there must be at least as many
        /// MissionGrid children as results.
        /// </summary>
        public void ShowActionResult()
        {
            for (int i = 0; i < Avalon_Data.Instance().actionresults.Count; i++)
            {
                Image image = bottom.Find("MissionGrid").GetChild(i).GetComponent<Image>();
                image.sprite = missionSprites[Avalon_Data.Instance().actionresults[i].issucess];
            }
        }

        /// <summary>
        /// Adds a half-transparent black overlay stretched over parent, or this root by default,
        /// and placed last so it draws over the parent's other children. It has its own
        /// GraphicRaycaster so it takes clicks.
        /// </summary>
        public GameObject CreateBlocker(bool isClickable, Transform parent = null, Action onClick = null)
        {
            GameObject blocker = new GameObject("Blocker");
            RectTransform rtBlocker = blocker.AddComponent<RectTransform>();

            if (parent == null)
            {
                rtBlocker.SetParent(transform, false);
            }
            else
            {
                rtBlocker.SetParent(parent, false);
            }

            blocker.transform.SetAsLastSibling();
            rtBlocker.anchorMin = Vector3.zero;
            rtBlocker.anchorMax = Vector3.one;
            rtBlocker.sizeDelta = Vector2.zero;
            blocker.AddComponent<GraphicRaycaster>();
            Image image = blocker.AddComponent<Image>();
            image.color = new Color(0.0f, 0.0f, 0.0f, 0.5f);
            // Only a clickable blocker removes itself, right after running onClick; a
            // non-clickable one stays until the caller destroys the returned object.
            if (isClickable)
            {
                Button button = blocker.AddComponent<Button>();
                button.onClick.AddListener(() =>
                {
                    onClick?.Invoke();
                    if (null != blocker)
                    {
                        UnityEngine.Object.Destroy(blocker);
                    }
                });
            }

            return blocker;
        }

        /// <summary>
        /// Returns the rect's centre by moving the world position from the pivot by (0.5 - pivot)
        /// of the size. For example, pivot (0, 1) moves right by half the width and down by half
        /// the height.
        /// </summary>
        public Vector3 GetPovitPosition(Transform trans)
        {
            Vector2 pivot = trans.GetComponent<RectTransform>().pivot;
            Vector2 size = trans.GetComponent<RectTransform>().rect.size;
            // The rect size is treated as a screen offset from the screen centre and turned into
            // world units with the main camera.
            size = Camera.main.ScreenToWorldPoint(size + new Vector2(Screen.width / 2, Screen.height / 2));
            float x = (0.5f - pivot.x) * size.x + trans.position.x;
            float y = (0.5f - pivot.y) * size.y + trans.position.y;

            return new Vector3(x, y);
        }

        /// <summary>
        /// Reads persistentDataPath/&lt;name&gt;.json, removes tab and newline characters, and
        /// returns the text; returns null when the file is missing or reading throws.
        /// </summary>
        public string LoadJsonFile(string strFileName)
        {
            try
            {
                System.IO.FileInfo file = new System.IO.FileInfo(Application.persistentDataPath + "/" + strFileName + ".json");
                Debug.Log("file path : " + Application.persistentDataPath + "/" + strFileName + ".json");
                if (file.Exists)
                {
                    System.IO.StreamReader sr = file.OpenText();
                    string strResult = sr.ReadToEnd();
                    sr.Close();
                    sr.Dispose();

                    strResult = strResult.Replace("\t", string.Empty);
                    strResult = strResult.Replace("\n", string.Empty);
                    Debug.Log(strResult);
                    return strResult;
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
        /// Clears every seat's choice and gathers the chosen users as their positions in the room
        /// member list; seats whose returned id matches no member are skipped.
        /// </summary>
        public void OnClick_Confirm(int type)
        {
            Transform btnConfirm = bottom.Find("ButtonConfirm");
            List<int> acceptors = new List<int>();

            foreach (Transform child in playerRoot)
            {
                int userid = child.GetComponent<Avalon_PlayerItemControl>().ClearChoose();
                int index = NetManager.Instance().userData.roomMemberDataList.FindIndex(p => p.userid == userid);
                if (index != -1)
                {
                    acceptors.Add(index);
                }
            }

            btnConfirm.gameObject.SetActive(false);
            Debug.Log("选人确认");
            // Type 1 sends a team proposal; any other type sends the kill choice.
            if (type == 1)
            {
                NetManager.Instance().netSendMsg.avalon.SendTEAMMAKE(acceptors);
            }
            else
            {
                NetManager.Instance().netSendMsg.avalon.SendKILLMEILINRESULT(acceptors);
            }
        }

        /// <summary>
        /// Sends the end-of-speech message straight to the server.
        /// </summary>
        public void OnClick_Test()
        {
            NetManager.Instance().netSendMsg.avalon.SendOVERSPEAK();
        }

        /// <summary>
        /// Leaves the game screen. The room is left only when watching, and runMode is put back to
        /// Online after that check so the next game starts in that mode.
        /// </summary>
        void OnClick_Return()
        {
            Dominion_Data.Instance().ResetData();

            this.gameObject.SetActive(false);
            NetManager.Instance().userData.bIsPlaying = false;

            if (Avalon_Data.Instance().runMode == RunMode.Watch)
            {
                NetManager.Instance().RequestLeaveRoom();
            }
            Avalon_Data.Instance().runMode = RunMode.Online;

            CommonFunc.FinishGame();
        }

        public void OnClick_HideGuide()
        {
            // Destroys the guide rather than hiding it, so only Awake's first-run path can show it
            // again in this scene.
            UnityEngine.Object.Destroy(transform.Find("Guide").gameObject);
        }

        /// <summary>
        /// 聊天
        /// </summary>
        public void OnClick_Chat()
        {
            string path = CommonFunc.GetChatParentPathInScene();
            CommonFunc.ShowChatDlg(path);
        }

        public void OnClick_Explain()
        {
            explain.gameObject.SetActive(true);
        }

        public void OnClick_CloseExplain()
        {
            explain.gameObject.SetActive(false);
        }

        //================================  送礼相关  ==========================
        public void StartAvalonSendGiftAnim(ReceiveGiftData receiveGiftData)
        {
            Transform canvas = this.transform.Find("ImageGift");
            if (canvas == null)
            {
                return;
            }

            GiftDlg giftdlg = canvas.GetComponent<GiftDlg>();
            Transform startTrans = canvas.transform.Find("BoomGiftInfo/ImageGiftInfos/Gift" + giftdlg.btn_click_index + "/Button" + giftdlg.btn_click_index).transform;

            int seat = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(receiveGiftData.targetuserid);
            GiftAnimUtil.Instance().PlaySendGiftAnim(startTrans.position, playerRoot.GetChild(seat).Find("ButtonSkin").position, receiveGiftData.giftid);
        }

        /// <summary>
        /// seat is the target user's seat and targetseat is the sending user's seat. A sender not
        /// found in the room starts the animation from the screen's top-right corner in screen
        /// units.
        /// </summary>
        public void PlayAvalonGiftAnim(ReceiveGiftData receiveGiftData)
        {
            int seat = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(receiveGiftData.targetuserid);
            int targetseat = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(receiveGiftData.userid);

            Vector3 pos = targetseat == -1 ? new Vector3(Screen.width, Screen.height, 0) : playerRoot.GetChild(targetseat).Find("ButtonSkin").position;
            GiftAnimUtil.Instance().PlayReceiveGiftAnim(pos, playerRoot.GetChild(seat).Find("ButtonSkin").position, receiveGiftData.giftid);
        }

        /// <summary>
        /// Clears the static flag so a newly loaded game screen runs InitGameMode again.
        /// </summary>
        void OnDestroy()
        {
            gameModeInited = false;
        }
    }
}
