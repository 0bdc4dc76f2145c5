/*
 * Drives the on-screen table of a networked card game with a shared tile maze: player seats, the
 * maze, the local hand, turn and round indicators, countdowns and gift effects. Almost every
 * method reads its data from the Saboteur_GameData and NetManager singletons and only mirrors that
 * state into child transforms found by name. RecvAction is the main entry for a server move: it
 * updates the game data first, then chains a DOTween animation helper, then the draw animation for
 * the local player, and finally the caller's callback. Many effects rely on ordering through
 * callbacks, so the next server message should wait until the passed callback fires. Coroutines
 * handle the turn countdown, the blinking turn frame and the end-of-game score popups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Saboteur
{
    /// <summary>
    /// Scene-resident controller looked up through Instance(); a static flag keeps game-mode setup
    /// to a single run per scene lifetime.
    /// </summary>
    public class Saboteur_GameRootControl : MonoBehaviour
    {
        /// <summary>
        /// Static so it survives between instances; Awake skips InitGameMode while it is true, and
        /// OnDestroy clears it so the next loaded scene initialises again.
        /// </summary>
        public static bool gameModeInited = false;
        public Transform top;
        public Transform bottom;
        public Transform textRoundTime;
        public Transform ImageCardCountTen;
        public Transform ImageCardCountOne;
        public Transform playerRoot;
        /// <summary>
        /// Children of mazeRoot are board cells addressed by sibling index; the same index, as a
        /// string, keys Saboteur_GameData.mapInfo.
        /// </summary>
        public Transform mazeRoot;
        /// <summary>
        /// Holds the local player's instantiated hand cards; the child order is the card index that
        /// server actions refer to.
        /// </summary>
        public Transform handCardRoot;
        public Transform mazeConfirm;
        public Transform repairConfirm;
        /// <summary>
        /// Overlay parent for temporary animated objects, so they draw above seats, maze and hand
        /// while flying between them.
        /// </summary>
        public Transform animRoot;
        public Transform explainRoot;

        public Saboteur_GVoiceControl gvoiceCtrl;

        public Saboteur_GameGuide gameGuide;

        /// <summary>
        /// Cached result of the scene lookup in Instance(); Unity's overloaded null check makes a
        /// destroyed component compare equal to null, which triggers a fresh lookup.
        /// </summary>
        private static Saboteur_GameRootControl instance = null;

        [Space]
        public Sprite[] imageNumBgs;
        public Sprite[] playerRoles;
        public Sprite[] brokenTags;
        /// <summary>
        /// Indexed by the absolute value of a maze card id; the sign of the id only selects a 180
        /// degree rotation.
        /// </summary>
        public Sprite[] tileCards;
        public Sprite[] tileUtils;
        /// <summary>
        /// Role sprites: indices 0 and 1 are used for the role-dealing cards, and index 2 is the
        /// face shown on every other player's seat in UpdateRole.
        /// </summary>
        public Sprite[] roles;
        /// <summary>
        /// Digit sprites indexed 0-9; UpdateCardStackCount splits a count into tens and ones digits
        /// to pick from here.
        /// </summary>
        public Sprite[] numbers;
        public Sprite[] roundNums;
        public Sprite[] roundTitles;
        public Sprite[] TurnFrameAnimSprites;
        [Space]
        public List<GameObject> cardPrefabs;
        public GameObject peekPrefab;
        public GameObject chooseRoot;
        public GameObject roundTitle;
        [Space]
        public Material burnMat;
        
        /// <summary>
        /// Handle of the running CountDown coroutine, kept so a new countdown or StopCountDown can
        /// stop the old one first.
        /// </summary>
        private Coroutine iCountDown;
        /// <summary>
        /// Seconds remaining in the current countdown; StartCountDown may overwrite it while
        /// CountDown is running, which moves the displayed time without restarting.
        /// </summary>
        float lastTime;

        /// <summary>
        /// Single handle for the turn-frame animation, so at most one seat animates its turn frame
        /// at a time.
        /// </summary>
        private Coroutine cor;

        /// <summary>
        /// Lazily finds the component on "Canvas/GameRoot" and caches it; returns null when that
        /// object is not in the scene, so callers made before the scene loads get null.
        /// </summary>
        public static Saboteur_GameRootControl Instance()
        {
            if (instance == null)
            {
                GameObject go = GameObject.Find("Canvas/GameRoot");
                if (go)
                {
                    instance = GameObject.Find("Canvas/GameRoot").GetComponent<Saboteur_GameRootControl>();
                }
            }
            return instance;
        }

        /// <summary>
        /// Trims the root rect for notched screens, then switches an Online session to Watch mode
        /// when the local user is not among the room members, before initialising the mode once.
        /// </summary>
        void Awake()
        {
            if (CommonFunc.IsiPhoneX())
            {
                // With stretched anchors a negative sizeDelta shrinks the rect's height by 120
                // units from its parent's size.
                GetComponent<RectTransform>().sizeDelta = new Vector2(0, -120f);
            }
            if (!gameModeInited)
            {
                List<RoomMemberData> ls = NetManager.Instance().userData.roomMemberDataList;
                // FindIndex returns -1 when no room member has the local user id, meaning this
                // client joined as a spectator.
                if (ls.FindIndex(p => p.userid == NetManager.Instance().userData.userid) == -1)
                {
                    if (Saboteur_GameData.Instance().runMode == RunMode.Online)
                    {
                        Saboteur_GameData.Instance().runMode = RunMode.Watch;
                    }
                }
                InitGameMode();
            }
            gvoiceCtrl = transform.GetComponent<Saboteur_GVoiceControl>();
        }

        /// <summary>
        /// Watch mode shows the return button; any other mode hides it and records the "ModGuide"
        /// preference as 1, returning early once it is already set. Both branches set the static
        /// flag so Awake does not repeat this.
        /// </summary>
        public void InitGameMode()
        {
            if (Saboteur_GameData.Instance().runMode == RunMode.Watch)
            {
                top.Find("ButtonReturn").gameObject.SetActive(true);
                gameModeInited = true;
            }
            else
            {
                top.Find("ButtonReturn").gameObject.SetActive(false);

                gameModeInited = true;

                if (PlayerPrefs.HasKey("ModGuide") && PlayerPrefs.GetInt("ModGuide") == 1)
                {
                    return;
                }
                PlayerPrefs.SetInt("ModGuide", 1);
            }
        }

        /// <summary>
        /// Wires the debug "TestButton" to log world and local positions of hand children 0 and 3;
        /// it requires at least four hand cards to exist when clicked.
        /// </summary>
        void Start()
        {
            transform.Find("TestButton").GetComponent<Button>().onClick.AddListener(() =>
            {
                Debug.Log(handCardRoot.GetChild(0).position);
                Debug.Log(handCardRoot.GetChild(3).position);

                Debug.Log(handCardRoot.GetChild(0).localPosition);
                Debug.Log(handCardRoot.GetChild(3).localPosition);
            });
        }

        void OnDestroy()
        {
            gameModeInited = false;
        }

        /// <summary>
        /// Animates a gift flying from the gift dialog button the user clicked toward the target
        /// player's seat; does nothing when the "ImageGift" child is absent.
        /// </summary>
        public void StartSendGiftAnim(ReceiveGiftData receiveGiftData)
        {
            Transform imageGift = transform.Find("ImageGift");
            if (imageGift == null)
            {
                return;
            }
            GiftDlg giftDlg = imageGift.GetComponent<GiftDlg>();
            // The button path is built from the dialog's btn_click_index, used twice, so the gift
            // slot and button share one index.
            Transform buttonTrans = imageGift.transform.Find(string.Format("BoomGiftInfo/ImageGiftInfos/Gift{0}/Button{1}", giftDlg.btn_click_index, giftDlg.btn_click_index)).transform;
            // The seat index comes from the room member list order, so playerRoot children must be
            // in the same order as roomMemberDataList.
            int index = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(receiveGiftData.targetuserid);
            GiftAnimUtil.Instance().PlaySendGiftAnim(buttonTrans.position, playerRoot.GetChild(index).position, receiveGiftData.giftid);
        }

        /// <summary>
        /// Plays a received gift moving from the sender's seat to the target's seat; a sender not
        /// found in the room (-1) starts from the top-right screen corner instead.
        /// </summary>
        public void PlayGiftAnim(ReceiveGiftData receiveGiftData)
        {
            int targetIndex = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(receiveGiftData.targetuserid);
            int sendIndex = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(receiveGiftData.userid);
            Vector3 sendPos = sendIndex == -1 ? new Vector3(Screen.width, Screen.height, 0) : playerRoot.GetChild(sendIndex).position;
            GiftAnimUtil.Instance().PlayReceiveGiftAnim(sendPos, playerRoot.GetChild(targetIndex).position, receiveGiftData.giftid);
        }

        /// <summary>
        /// Shows the remaining deck size as two digit images; for example 37 picks numbers[3] and
        /// numbers[7], so the count has to stay in 0-99.
        /// </summary>
        internal void UpdateCardStackCount()
        {
            int count = Saboteur_GameData.Instance().cardStackCount;
            ImageCardCountTen.GetComponent<Image>().sprite = numbers[count / 10];
            ImageCardCountOne.GetComponent<Image>().sprite = numbers[count % 10];
        }

        /// <summary>
        /// Stops any running countdown, zeroes the remaining time and blanks the timer text.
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
        /// Writes each player's total score to the seat's "TextScores"; playerScoresList needs at
        /// least as many entries as PlayerDataList.
        /// </summary>
        internal void UpdatePlayerScores()
        {
            for (int i = 0; i < Saboteur_GameData.Instance().PlayerDataList.Count; i++)
            {
                int score = Saboteur_GameData.Instance().playerScoresList[i].score;
                playerRoot.GetChild(i).Find("TextScores").GetComponent<Text>().text = score.ToString();
            }
        }

        /// <summary>
        /// A userid of -1000 only replaces lastTime, letting an already running CountDown carry on
        /// from the new value; any other id restarts the countdown, and a timenum of 0 just clears
        /// the text.
        /// </summary>
        public void StartCountDown(int timenum, int userid)
        {
            if (userid == -1000)
            {
                lastTime = timenum;
            }
            else
            {
                if (iCountDown != null)
                    StopCoroutine(iCountDown);

                lastTime = 0;
                Text text = textRoundTime.GetComponent<Text>();
                if (timenum == 0)
                {
                    text.text = null;
                }
                else
                {
                    text.text = timenum.ToString();
                    // Passed into CountDown as the self flag, marking whether the counting turn
                    // belongs to the local player.
                    bool self = (userid == NetManager.Instance().userData.userid);
                    iCountDown = StartCoroutine(CountDown(timenum, text, self));
                }

            }

        }

        /// <summary>
        /// Counts down per frame by Time.deltaTime, rounding up for display, so 4.2 seconds left
        /// shows "5".
        /// </summary>
        IEnumerator CountDown(int timenum, Text text, bool self)
        {
            lastTime = timenum;
            while (lastTime > 0)
            {
                yield return null;
                // Detects the frame in which the time crosses 10 seconds, so the warning plays
                // once; for example 10.02 minus a 0.03 frame gives 9.99 and triggers it, while the
                // next frame starts below 10 and does not.
                if (lastTime >= 10 && lastTime - Time.deltaTime <= 10)
                {
                    gvoiceCtrl.PlayProcessAudio(processAudioType.Left10S, null);
                }
                // Same crossing test at 5 seconds for the second warning clip.
                if (lastTime >= 5 && lastTime - Time.deltaTime <= 5)
                {
                    gvoiceCtrl.PlayProcessAudio(processAudioType.Left5S, null);
                }

                lastTime -= Time.deltaTime;
                text.text = Mathf.CeilToInt(lastTime).ToString();
            }
        }

        /// <summary>
        /// Turns raycast blocking of the root CanvasGroup on or off; with false the UI under
        /// GameRoot stops receiving clicks. It only writes when the value actually changes.
        /// </summary>
        public void ActiveInput(bool v)
        {
            CanvasGroup cg = transform.GetComponent<CanvasGroup>();
            if (cg.blocksRaycasts != v)
                transform.GetComponent<CanvasGroup>().blocksRaycasts = v;
        }

        /// <summary>
        /// Syncs each seat's speaking icon with the member at the same list index; seats beyond the
        /// member count are left untouched.
        /// </summary>
        internal void RefreshSpeakerStatus()
        {
            List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
            Transform tfRoot = this.playerRoot;
            Transform tfItem = null;
            Transform tfSpeakImage = null;
            for (int i = 0; i < tfRoot.childCount; i++)
            {
                tfItem = tfRoot.GetChild(i);
                tfSpeakImage = tfItem.Find("ImageSpeak");
                // Only toggles when the stored status and the icon differ, avoiding repeated
                // SetActive calls on every refresh.
                if (i < roomMemberDataList.Count && roomMemberDataList[i].speakStatus != tfSpeakImage.gameObject.activeSelf)
                {
                    tfSpeakImage.gameObject.SetActive(roomMemberDataList[i].speakStatus);
                }
            }
        }

        /// <summary>
        /// Shows the offline marker per seat by matching each seat index to the member whose
        /// seatNum equals it, not by list position; seats with no matching member keep their
        /// current marker.
        /// </summary>
        internal void RefreshOffline()
        {
            List<RoomMemberData> ls = NetManager.Instance().userData.roomMemberDataList;
            if (ls == null || ls.Count == 0)
            {
                return;
            }
            for (int i = 0; i < ls.Count; i++)
            {
                // Loops over as many seats as there are members, so playerRoot needs at least that
                // many children.
                Transform item = playerRoot.GetChild(i);
                Transform offlineImage = item.Find("OfflineImage");
                RoomMemberData data = ls.Find(m => m.seatNum == i);
                if (data != null)
                {
                    bool status = data.offLine;
                    offlineImage.gameObject.SetActive(status);
                }
            }
        }

        /// <summary>
        /// Fills every seat from PlayerDataList and hides seats beyond the player count; the local
        /// player's seat gets the alternate number background, while other seats keep whatever
        /// sprite they already have.
        /// </summary>
        internal void UpdatePlayerUI()
        {
            List<PlayerData> PlayerDataList = Saboteur_GameData.Instance().PlayerDataList;
            for (int i = 0; i < playerRoot.childCount; i++)
            {
                var item = playerRoot.GetChild(i);
                if (i >= PlayerDataList.Count)
                {
                    item.gameObject.SetActive(false);
                    continue;
                }
                item.gameObject.SetActive(true);
                Debug.Log("playerindex : " + i);
                PlayerData data = PlayerDataList[i];

                // The avatar loads asynchronously from iconUrl, so the image may appear after this
                // method returns.
                item.GetComponent<AsyncImageDownload>().SetAsyncImage(data.iconUrl,
                    item.Find("ImageAvatar").GetComponent<Image>());

                item.Find("OfflineImage").gameObject.SetActive(data.offLine);
                item.Find("ImageVIP").gameObject.SetActive(data.isvip);
                item.Find("TextName").GetComponent<Text>().text = data.nickName;
                // Broken-tool tags are refreshed per seat here so a rebuilt seat also shows its
                // current broken tools.
                UpdateBrokenTag(i);
                if (data.userid == NetManager.Instance().userData.userid)
                {
                    item.Find("ImageNumBg").GetComponent<Image>().sprite = imageNumBgs[1];
                }
            }
        }

        /// <summary>
        /// Shows a role icon on each seat: the local player's seat shows their actual role sprite,
        /// while every other seat shows the same fixed sprite regardless of its role value.
        /// </summary>
        public void UpdateRole()
        {
            Debug.Log("myIndex : " + Saboteur_GameData.Instance().myIndex);
            List<PlayerData> PlayerDataList = Saboteur_GameData.Instance().PlayerDataList;
            for (int i = 0; i < PlayerDataList.Count; i++)
            {
                playerRoot.GetChild(i).Find("ImageRole").gameObject.SetActive(true);
                if (i == Saboteur_GameData.Instance().myIndex)
                {
                    int idx = PlayerDataList[i].role;
                    playerRoot.GetChild(i).Find("ImageRole").GetComponent<Image>().sprite = roles[idx];
                }
                else
                {
                    playerRoot.GetChild(i).Find("ImageRole").GetComponent<Image>().sprite = roles[2];
                }
            }
        }

        /// <summary>
        /// Reveals every player's real role, stops the turn-frame animation, then starts the score
        /// popups; callback fires after all popups have been shown.
        /// </summary>
        public void UpdateAllRole(List<int> playerScore, Action callback)
        {
            List<PlayerData> PlayerDataList = Saboteur_GameData.Instance().PlayerDataList;
            for (int i = 0; i < PlayerDataList.Count; i++)
            {
                playerRoot.GetChild(i).Find("ImageRole").gameObject.SetActive(true);
                int idx = PlayerDataList[i].role;
                playerRoot.GetChild(i).Find("ImageRole").GetComponent<Image>().sprite = roles[idx];
            }

            StopAnim();
            this.StartCoroutine(IGameEnd(playerScore, callback));
        }

        /// <summary>
        /// After 1.5 seconds, shows each player's gained score in turn, floating up and fading over
        /// one second, then commits the total score and restores the popup.
        /// </summary>
        IEnumerator IGameEnd(List<int> playerScore, Action callback)
        {
            List<PlayerData> PlayerDataList = Saboteur_GameData.Instance().PlayerDataList;
            WaitForSeconds wait = new WaitForSeconds(1.5f);
            yield return wait;
            for (int i = 0; i < Saboteur_GameData.Instance().PlayerDataList.Count; i++)
            {
                // playerScore is indexed by seat, so it needs one entry per player in
                // PlayerDataList.
                int score = playerScore[i];
                Transform scoreTrans = playerRoot.GetChild(i).Find("TextScore");
                scoreTrans.GetComponent<Text>().text = "+" + score;
                scoreTrans.gameObject.SetActive(true);
                // Original position and color are captured so OnComplete can restore the popup for
                // reuse after the fade moves and hides it.
                Vector3 pos = scoreTrans.localPosition;
                Color col = scoreTrans.GetComponent<Text>().color;

                Sequence sq = DOTween.Sequence();

                sq.Append(scoreTrans.GetComponent<Text>().DOFade(0f, 1))
                    .Join(scoreTrans.DOLocalMove(scoreTrans.localPosition + Vector3.up * 40, 1))
                    .OnComplete(() =>
                    {
                        // The closure reads the shared loop variable i; the tween finishes after
                        // one second while the loop waits 1.5 seconds before incrementing, so i
                        // still holds this player's index here.
                        int ss = Saboteur_GameData.Instance().playerScoresList[i].score;
                        playerRoot.GetChild(i).Find("TextScores").GetComponent<Text>().text = ss.ToString();
                        scoreTrans.GetComponent<Text>().color = col;
                        scoreTrans.gameObject.SetActive(false);
                        scoreTrans.localPosition = pos;
                    });

                yield return wait;
            }

            callback?.Invoke();
        }

        /// <summary>
        /// Shows and animates the turn frame only on the seat at playerIndex and hides it on the
        /// other active seats; inactive seats are skipped entirely.
        /// </summary>
        public void UpdataTurn(int playerIndex)
        {
            for (int i = 0; i < playerRoot.childCount; i++)
            {
                Transform item = playerRoot.GetChild(i);
                if (!item.gameObject.activeSelf)
                    continue;
                Transform turn = item.Find("ImageTurn");
                if (i == playerIndex)
                {
                    turn.gameObject.SetActive(true);
                    PlayAnim(turn);
                }
                else
                {
                    turn.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Stops any previous frame animation before starting a new one, so switching turns never
        /// leaves two frames cycling.
        /// </summary>
        public void PlayAnim(Transform animTrans)
        {
            if (cor != null)
            {
                StopCoroutine(cor);
            }
            cor = StartCoroutine(IPlayAnim(animTrans));
        }

        /// <summary>
        /// Stops the frame coroutine and hides every seat's turn frame.
        /// </summary>
        public void StopAnim()
        {
            if (cor != null)
            {
                StopCoroutine(cor);
            }
            for (int i = 0; i < playerRoot.childCount; i++)
            {
                playerRoot.GetChild(i).Find("ImageTurn").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Cycles sprites every 0.1 seconds forever using i modulo (Length - 1); with 8 sprites, i
        /// starts at 8 and shows indices 1, 2, ... 6, 0, 1 and so on, until StopCoroutine ends it.
        /// </summary>
        IEnumerator IPlayAnim(Transform animTrans)
        {
            int i = TurnFrameAnimSprites.Length;
            Image image = animTrans.GetComponent<Image>();
            WaitForSeconds wait = new WaitForSeconds(0.1f);
            while (true)
            {
                image.sprite = TurnFrameAnimSprites[i % (TurnFrameAnimSprites.Length - 1)];
                i++;
                yield return wait;
            }
        }

        /// <summary>
        /// Rebuilds every maze cell from mapInfo: a key present shows tileCards[|value|], rotated
        /// 180 degrees when the value is negative, and an absent key resets the cell.
        /// </summary>
        internal void UpdateMaze()
        {
            Dictionary<string, int> dadaMap = Saboteur_GameData.Instance().mapInfo;
            foreach (Transform item in mazeRoot)
            {
                Transform posImage = item.Find("ImageCard");
                string idx = item.GetSiblingIndex().ToString();

                if (dadaMap.ContainsKey(idx))
                {
                    // For example key "12" with value -5 shows tileCards[5] upside down on cell
                    // 12.
                    posImage.GetComponent<Image>().sprite = tileCards[Mathf.Abs(dadaMap[idx])];
                    if (dadaMap[idx] < 0)
                    {
                        posImage.localRotation = Quaternion.Euler(0, 0, 180f);
                    }
                    posImage.gameObject.SetActive(true);
                }
                else
                {
                    ResetTile(posImage);
                }
            }
        }

        /// <summary>
        /// Draws a single cell; a negative cardId sets a 180 degree rotation, but a positive one
        /// leaves the current rotation, which relies on ResetTile having set it back to identity.
        /// </summary>
        internal void UpdataOneTile(int posIndex, int cardId)
        {
            Transform trans = mazeRoot.GetChild(posIndex).Find("ImageCard");
            trans.GetComponent<Image>().sprite = tileCards[Mathf.Abs(cardId)];
            if (cardId < 0)
            {
                trans.localRotation = Quaternion.Euler(0, 0, 180f);
            }
            trans.gameObject.SetActive(true);
        }

        /// <summary>
        /// Marks a maze cell as a legal target and installs callback as the cell's click handler;
        /// ResetAvaliableTile undoes both.
        /// </summary>
        internal void ShowAvaliableTile(int posIndex, Action<int> callback)
        {
            Transform posImage = mazeRoot.GetChild(posIndex).Find("ImageAvaliable");
            posImage.GetComponent<Image>().sprite = tileUtils[1];
            posImage.gameObject.SetActive(true);

            var item = mazeRoot.GetChild(posIndex);
            Saboteur_PosAchor achor = item.GetComponent<Saboteur_PosAchor>();
            achor.OnClickCallback = callback;
        }

        /// <summary>
        /// Clears every highlighted cell back to tileUtils[0], hides it and removes its click
        /// handler; the revert only happens when tileUtils[1] holds a sprite.
        /// </summary>
        internal void ResetAvaliableTile()
        {
            foreach (Transform item in mazeRoot)
            {
                Transform posImage = item.Find("ImageAvaliable");
                if (posImage.gameObject.activeSelf)
                {
                    Sprite sp = tileUtils[1];
                    posImage.GetComponent<Image>().sprite = sp;
                    if (sp)
                    {
                        posImage.GetComponent<Image>().sprite = tileUtils[0];
                        posImage.gameObject.SetActive(false);
                        item.GetComponent<Saboteur_PosAchor>().OnClickCallback = null;
                    }
                }
            }
        }

        /// <summary>
        /// Highlights a player's seat as a valid target and sets the click callback that receives
        /// the chosen index.
        /// </summary>
        internal void ShowAvaliablePlayer(int playerIndex, Action<int> callback)
        {
            Transform playerFrame = playerRoot.GetChild(playerIndex).Find("ImageFrame");
            playerFrame.gameObject.SetActive(true);
            playerRoot.GetChild(playerIndex).GetComponent<Saboteur_PlayerItem>().OnClickCallback = callback;
        }

        /// <summary>
        /// Removes all seat highlights and click callbacks, including seats that were never
        /// highlighted.
        /// </summary>
        internal void ResetAvaliablePlayer()
        {
            foreach (Transform item in playerRoot)
            {
                Transform playerFrame = item.Find("ImageFrame");
                playerFrame.gameObject.SetActive(false);
                item.GetComponent<Saboteur_PlayerItem>().OnClickCallback = null;
            }
        }

        /// <summary>
        /// Destroy is deferred to the end of the frame, so DetachChildren is needed to drop the
        /// cards from handCardRoot at once; without it childCount would still count them this
        /// frame.
        /// </summary>
        internal void ResetHandCard()
        {
            for (int i = 0; i < handCardRoot.childCount; i++)
            {
                Destroy(handCardRoot.GetChild(i).gameObject);
            }
            handCardRoot.DetachChildren();
        }

        /// <summary>
        /// Rebuilds the local hand from game data: the tutorial uses the player with userid -1,
        /// other non-watch modes use the local user's entry, and Watch mode shows nothing.
        /// </summary>
        internal void UpdateHandCard()
        {
            if (Saboteur_GameData.Instance().runMode == RunMode.Watch)
            {
                return;
            }
            List<int> handCardList;
            if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
            {
                handCardList = Saboteur_GameData.Instance().PlayerDataList.Find(d => d.userid == -1).handCardList;
            }
            else
            {
                handCardList = Saboteur_GameData.Instance().PlayerDataList.Find(d => d.userid == NetManager.Instance().userData.userid).handCardList;
            }
            if (handCardList == null)
            {
                return;
            }
            // Same destroy-then-detach pattern as ResetHandCard so the new cards become children
            // 0..n-1 matching handCardList order.
            for (int i = 0; i < handCardRoot.childCount; i++)
            {
                Destroy(handCardRoot.GetChild(i).gameObject);
            }
            handCardRoot.DetachChildren();
            Vector3 pos;
            //自己手牌数量等于4以上换行显示
            if (handCardList.Count < 4)
            {
                pos = HandCardInfos.ONE_LINE_FIRST_POSTION;
            }
            else
            {
                pos = HandCardInfos.TWO_LINE_UP_FIRST_POSTION;
            }
            // Layout step is card width plus spacing; 1 card sits one step right of the start, 2
            // cards at 0.5 and 1.5 steps, 3 at 0, 1 and 2 steps, and from 4 cards the first three
            // fill the upper row and the rest start at TWO_LINE_DOWN_FIRST_POSTION (e.g. 5 cards
            // put two on the lower row).
            for (int i = 0; i < handCardList.Count; i++)
            {
                string prefabName = "card" + handCardList[i];
                GameObject card = GameObject.Instantiate(cardPrefabs.Find(pref => pref.name == prefabName));
                card.name = prefabName;
                card.transform.SetParent(handCardRoot);
                card.transform.localScale = Vector3.one;
                Vector3 vnew;

                if (handCardList.Count == 1)
                {
                    vnew = pos + Vector3.right * (HandCardInfos.Hand_CARD_SPACE + HandCardInfos.HAND_CARD_SIZE.x);
                }
                else if (handCardList.Count == 2)
                {
                    vnew = pos + (i + 0.5f) * Vector3.right * (HandCardInfos.Hand_CARD_SPACE + HandCardInfos.HAND_CARD_SIZE.x);
                }
                else
                {
                    if (i < 3)
                    {
                        vnew = pos + i * Vector3.right * (HandCardInfos.Hand_CARD_SPACE + HandCardInfos.HAND_CARD_SIZE.x);
                    }
                    else
                    {
                        vnew = HandCardInfos.TWO_LINE_DOWN_FIRST_POSTION + (i - 3) * Vector3.right * (HandCardInfos.Hand_CARD_SPACE + HandCardInfos.HAND_CARD_SIZE.x);
                    }
                }
                card.transform.localPosition = vnew;
                card.GetComponent<Saboteur_Card>().cardId = handCardList[i];
            }
        }

        /// <summary>
        /// Returns a cell image to its empty state: placeholder sprite, hidden and unrotated, which
        /// UpdataOneTile depends on for positive ids.
        /// </summary>
        public void ResetTile(Transform tileImageTrans)
        {
            tileImageTrans.GetComponent<Image>().sprite = tileUtils[0];
            tileImageTrans.gameObject.SetActive(false);
            tileImageTrans.localRotation = Quaternion.identity;
        }

        /// <summary>
        /// Fills up to four tag slots per seat from brokenToolList; values are 1-based, so a list
        /// [2, 3] shows brokenTags[1] and brokenTags[2] and hides slots 2 and 3. Entries beyond the
        /// fourth are not shown.
        /// </summary>
        public void UpdateBrokenTag(int index)
        {
            Transform playerItem = playerRoot.GetChild(index);
            PlayerData data = Saboteur_GameData.Instance().PlayerDataList[index];
            for (int i = 0; i < 4; i++)
            {
                Transform tagImage = playerItem.Find(string.Format("ImageTag{0}", i));
                if (i < data.brokenToolList.Count)
                {
                    tagImage.gameObject.SetActive(true);
                    tagImage.GetComponent<Image>().sprite = brokenTags[data.brokenToolList[i] - 1];
                }
                else
                {
                    tagImage.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Hides a seat's role icon.
        /// </summary>
        public void ResetRole(int index)
        {
            Transform playerItem = playerRoot.GetChild(index);
            playerItem.Find("ImageRole").gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows a big round title in the overlay: fade in 1 second, hold 1 second, then fly to the
        /// round badge while shrinking to 0.2 for 1 second. It then destroys the title, sets the
        /// static badge, and calls callback, about 3 seconds in all.
        /// </summary>
        public void AnimUpdateBigRound(int bigRound, Action callback)
        {
            GameObject title = Instantiate(roundTitle, animRoot, false);
            title.transform.localScale = Vector3.one;
            title.GetComponent<Image>().sprite = roundTitles[bigRound];


            Sequence sq = DOTween.Sequence();

            sq.Append(title.transform.GetComponent<Image>().DOFade(1, 1))
            .AppendInterval(1f)
            .Append(title.transform.DOMove(bottom.Find("ImageRoundBg").position, 1f))
            .Join(title.transform.DOScale(Vector3.one * 0.2f, 1f))
            .OnComplete(() =>
            {
                Destroy(title);
                UpdateBigRound(bigRound);
                callback?.Invoke();
            });
        }

        /// <summary>
        /// Shows the round badge with roundNums indexed directly by bigRound, without the
        /// animation.
        /// </summary>
        public void UpdateBigRound(int bigRound)
        {
            bottom.Find("ImageRoundBg").gameObject.SetActive(true);
            bottom.Find("ImageRound").gameObject.SetActive(true);
            bottom.Find("ImageRound").GetComponent<Image>().sprite = roundNums[bigRound];
        }

        /// <summary>
        /// Plays the turn-start sound and makes every hand card clickable.
        /// </summary>
        public void StartTurn()
        {
            gvoiceCtrl.PlayProcessAudio(processAudioType.StartTurn, null);
            foreach (Transform item in handCardRoot)
            {
                item.GetComponent<Button>().interactable = true;
            }
        }

        /// <summary>
        /// Makes every hand card unclickable until the next StartTurn.
        /// </summary>
        public void EndTurn()
        {
            foreach (Transform item in handCardRoot)
            {
                item.GetComponent<Button>().interactable = false;
            }
        }

        /// <summary>
        /// Applies one server action to game data and animates it; callback fires only after the
        /// animation and, for the local player, after the draw animation too.
        /// </summary>
        public void RecvAction(JsonData data, Action callback)
        {
            int playerIndex = (int)data["playerindex"];
            //如果是自己操作 立马更新自己的手牌，然后再发起别人操作的回调
            if (playerIndex == Saboteur_GameData.Instance().myIndex)
            {
                List<int> handCardList = JsonMapper.ToObject<List<int>>((string)data["handcardlist"]);
                Saboteur_GameData.Instance().myHandCardList = handCardList;
                Saboteur_GameData.Instance().PlayerDataList[playerIndex].handCardList = handCardList;

                // Clears local selection state: card highlights, seat highlights, maze highlights
                // and the confirm and remove buttons left over from choosing this move.
                foreach (Transform item in handCardRoot)
                {
                    item.Find("Front/ImageSelect").gameObject.SetActive(false);
                }
                foreach (Transform item in playerRoot)
                {
                    item.Find("ImageFrame").gameObject.SetActive(false);
                }
                ResetAvaliableTile();
                mazeConfirm.gameObject.SetActive(false);
                repairConfirm.gameObject.SetActive(false);

                bottom.Find("ButtonRemove").gameObject.SetActive(false);
            }
            gvoiceCtrl.PlayClickAudio(clickAudioType.CardPlayOut, null);
            // A getcardid of 0 means no card was drawn; AnimGetCard then only re-lays out the
            // remaining hand.
            int getCardId = (int)data["getcardid"];
            int action = (int)data["action"];
            switch (action)
            {
                case 1://放置了一张牌
                {
                    int cardId = (int)data["cardid"];
                    int posIndex = (int)data["posindex"];
                    int cardIndex = (int)data["cardindex"];
                    int rotate = (int)data["rotate"];
                    // Dictionary.Add throws when the key already exists, so a placement must
                    // target a cell not yet in mapInfo.
                    Saboteur_GameData.Instance().mapInfo.Add(posIndex.ToString(), cardId);

                    AnimTileCard(playerIndex, cardId, cardIndex, posIndex, rotate, () =>
                    {
                        // The cell is drawn with a negative id when rotate is non-zero, which
                        // UpdataOneTile turns into a 180 degree rotation.
                        UpdataOneTile(posIndex, cardId * (rotate == 0 ? 1 : -1));

                        UpdateCardStackCount();

                        // Only the acting local player has a drawn card to animate; for other
                        // players the chain ends here.
                        if (playerIndex == Saboteur_GameData.Instance().myIndex)
                        {
                            AnimGetCard(getCardId, callback);
                        }
                        else
                        {
                            callback.Invoke();
                        }
                    });
                    break;
                }
                case 2://破坏了一张牌
                {
                    int posIndex = (int)data["posindex"];
                    int cardIndex = (int)data["cardindex"];

                    Saboteur_GameData.Instance().mapInfo.Remove(posIndex.ToString());

                    Transform imageTrans = mazeRoot.GetChild(posIndex).Find("ImageCard");
                    // Cloning with worldPositionStays true keeps the copy exactly over the cell,
                    // so resetting the real cell right after hides no visible jump.
                    GameObject imageGo = Instantiate(imageTrans.gameObject, animRoot, true);
                    ResetTile(imageTrans);

                    if (playerIndex == Saboteur_GameData.Instance().myIndex)
                    {
                        // The played hand card is removed here; its deferred destruction has
                        // finished by the time AnimGetCard runs after the burn animation.
                        Destroy(handCardRoot.GetChild(cardIndex).gameObject);
                    }
                    AnimDestroyTile(imageGo, () =>
                    {
                        UpdateCardStackCount();

                        if (playerIndex == Saboteur_GameData.Instance().myIndex)
                        {
                            AnimGetCard(getCardId, callback);
                        }
                        else
                        {
                            callback.Invoke();
                        }
                    });
                    break;
                }
                case 3://偷看了一张牌
                {
                    int posIndex = (int)data["posindex"];
                    int peekCardId = (int)data["peekcardid"];
                    int cardIndex = (int)data["cardindex"];

                    // Every peek is recorded in the acting player's peekList, whoever it is.
                    Saboteur_GameData.Instance().PlayerDataList[playerIndex].peekList.Add(posIndex);

                    //显示牌面信息
                    if (playerIndex == Saboteur_GameData.Instance().myIndex)
                    {
                        Debug.Log(string.Format("{0}号位置的底牌是{1}", posIndex, peekCardId));
                        Destroy(handCardRoot.GetChild(cardIndex).gameObject);
                        gvoiceCtrl.PlayProcessAudio(processAudioType.Peek, null);
                        // The local player sees the hidden card flipped up; the deck count and
                        // draw wait for that reveal to end.
                        ShowPeekCard(posIndex, peekCardId, () =>
                        {
                            UpdateCardStackCount();
                            AnimGetCard(getCardId, callback);
                        });
                    }
                    else
                    {
                        UpdateCardStackCount();
                        // Other clients only see a pulse over the peeked cell, and the callback
                        // fires immediately without waiting for that two-second effect.
                        PeekSecondPerson(posIndex, null);
                        Debug.Log(string.Format("{0}号玩家偷看了{1}号位置的底牌", playerIndex, posIndex));
                        callback.Invoke();
                    }

                    break;
                }
                case 4:
                {
                    int playerToIndex = (int)data["playertoindex"];
                    int brokenType = (int)data["broketype"];
                    int cardId = (int)data["cardid"];
                    int cardIndex = (int)data["cardindex"];
                    Debug.Log(string.Format("{0}号玩家破坏了{1}号玩家的{2}", playerIndex, playerToIndex, brokenType));

                    // The broken tool is added before the animation, so UpdateBrokenTag in the
                    // callback already includes it.
                    Saboteur_GameData.Instance().PlayerDataList[playerToIndex].brokenToolList.Add(brokenType);

                    AnimBroke(playerIndex, playerToIndex, cardId, cardIndex, brokenType, () =>
                    {
                        gvoiceCtrl.PlayProcessAudio(processAudioType.Broke, null);

                        UpdateBrokenTag(playerToIndex);
                        UpdateCardStackCount();

                        if (playerIndex == Saboteur_GameData.Instance().myIndex)
                        {
                            AnimGetCard(getCardId, callback);
                        }
                        else
                        {
                            callback.Invoke();
                        }
                    }
                    );
                    break;
                }
                case 5:
                {
                    int playerToIndex = (int)data["playertoindex"];
                    int repairType = (int)data["repairtype"];
                    int cardId = (int)data["cardid"];
                    int cardIndex = (int)data["cardindex"];
                    Debug.Log(string.Format("{0}号玩家修复了{1}号玩家的{2}", playerIndex, playerToIndex, repairType));

                    // List.Remove drops only the first matching tool and does nothing when that
                    // tool is not listed.
                    Saboteur_GameData.Instance().PlayerDataList[playerToIndex].brokenToolList.Remove(repairType);

                    AnimRepair(playerIndex, playerToIndex, cardId, cardIndex, repairType, () =>
                    {
                        gvoiceCtrl.PlayProcessAudio(processAudioType.Repair, null);

                        UpdateBrokenTag(playerToIndex);
                        UpdateCardStackCount();

                        if (playerIndex == Saboteur_GameData.Instance().myIndex)
                        {
                            AnimGetCard(getCardId, callback);
                        }
                        else
                        {
                            callback.Invoke();
                        }
                    }
                    );
                    break;
                }
                case 6:
                {
                    int cardIndex = (int)data["cardindex"];
                    Debug.Log(string.Format("{0}号玩家移除了手牌", playerIndex));

                    AnimRemove(playerIndex, cardIndex, () =>
                    {
                        UpdateCardStackCount();

                        if (playerIndex == Saboteur_GameData.Instance().myIndex)
                        {
                            AnimGetCard(getCardId, callback);
                        }
                        else
                        {
                            callback.Invoke();
                        }
                    });
                    break;
                }
                default:
                    break;
            }
        }

        /// <summary>
        /// Places a peek marker over the maze cell at the given position index, doubles its size
        /// and fades it over 2 seconds, then destroys it.
        /// </summary>
        private void PeekSecondPerson(int cardIndex, Action callback)
        {
            GameObject cardGo = Instantiate(peekPrefab, animRoot, false);
            cardGo.transform.position = mazeRoot.GetChild(cardIndex).transform.position;
            cardGo.transform.localScale = Vector3.one;
            Sequence sq = DOTween.Sequence();

            sq.Append(cardGo.transform.DOScale(Vector3.one * 2, 2))
                .Join(cardGo.transform.GetComponent<Image>().DOFade(0, 2))
                .OnComplete(() =>
                {
                    Destroy(cardGo);
                    callback?.Invoke();
                });
        }

        /// <summary>
        /// Flies the played path card to its cell: from the local hand, or a fresh copy at the
        /// acting player's seat for others. It rises 50 units above the cell, scales to 1.2 and
        /// turns 180 × rotate degrees over 1 second, pauses 0.5 seconds, then drops in over 0.5
        /// seconds; the card is then destroyed and the caller draws the real cell.
        /// </summary>
        private void AnimTileCard(int playerIndex, int cardId, int cardIndex, int posIndex, int rotate, Action callback)
        {
            GameObject card;
            if (playerIndex == Saboteur_GameData.Instance().myIndex)
            {
                card = handCardRoot.GetChild(cardIndex).gameObject;
            }
            else
            {
                string cardName = "card" + Mathf.Abs(cardId);
                card = Instantiate(cardPrefabs.Find(c => c.name == cardName), playerRoot.GetChild(playerIndex), false);
                card.transform.localScale = Vector3.one * 0.3f;
            }
            // SetParent with worldPositionStays true moves the card to the overlay without a
            // visible jump, and removes a hand card from handCardRoot so later layout no longer
            // counts it.
            card.transform.SetParent(animRoot, true);

            Sequence sq = DOTween.Sequence();
            float time = 1f;
            sq.Append(card.transform.DOMove(mazeRoot.GetChild(posIndex).position + Vector3.up * 50, time))
                .Join(card.transform.DOScale(Vector3.one * 1.2f, time))
                .Join(card.transform.DORotate(Vector3.forward * 180 * rotate, time).SetEase(Ease.OutExpo))
                .AppendInterval(0.5f)
                .Append(card.transform.DOMove(mazeRoot.GetChild(posIndex).position, time / 2))
                .Join(card.transform.DOScale(Vector3.one * 0.779f, time / 2))
                .OnComplete(() =>
                {
                    Destroy(card);
                    callback?.Invoke();
                });
        }

        /// <summary>
        /// Adds the drawn card (when getCardId is not 0) invisibly at the end of the hand, slides
        /// all hand cards to their layout slots in 0.5 seconds, fades the new card in over 1
        /// second, and moves a three-card hand onto the single row before invoking callback.
        /// </summary>
        private void AnimGetCard(int getCardId, Action callback)
        {
            // myHandCardList already includes the drawn card, so its count decides one or two rows
            // and the new card's slot.
            var handCardList = Saboteur_GameData.Instance().myHandCardList;
            Vector3 v;
            if (handCardList.Count < 4)
            {
                v = HandCardInfos.ONE_LINE_FIRST_POSTION;
            }
            else
            {
                v = HandCardInfos.TWO_LINE_UP_FIRST_POSTION;
            }
            if (getCardId != 0)
            {
                string prefabName = "card" + getCardId;
                GameObject card = GameObject.Instantiate(cardPrefabs.Find(pref => pref.name == prefabName));
                card.name = prefabName;
                card.transform.SetParent(handCardRoot);
                card.transform.localScale = Vector3.one;
                card.GetComponent<Saboteur_Card>().cardId = getCardId;

                // With 3 cards in hand the new card goes to step 2 of the upper row; with 5 it
                // goes to step 1 of the lower row.
                if (handCardList.Count < 4)
                {
                    card.transform.position = v + (handCardList.Count - 1) * Vector3.right * (HandCardInfos.Hand_CARD_SPACE + HandCardInfos.HAND_CARD_SIZE.x);
                }
                else
                {
                    card.transform.position = HandCardInfos.TWO_LINE_DOWN_FIRST_POSTION + (handCardList.Count - 4) * Vector3.right * (HandCardInfos.Hand_CARD_SPACE + HandCardInfos.HAND_CARD_SIZE.x);
                }
                card.GetComponent<CanvasGroup>().alpha = 0;
            }

            gvoiceCtrl.PlayProcessAudio(processAudioType.GetCard, null);

            Sequence sq = DOTween.Sequence();
            //移动手牌
            {
                Vector3 vnew;
                // Same slot rules as UpdateHandCard, but computed from the current children, which
                // at this point are the remaining cards plus the new one.
                for (int i = 0; i < handCardRoot.childCount; i++)
                {
                    if (handCardRoot.childCount == 1)
                    {
                        vnew = v + Vector3.right * (HandCardInfos.Hand_CARD_SPACE + HandCardInfos.HAND_CARD_SIZE.x);
                    }
                    else if (handCardRoot.childCount == 2)
                    {
                        vnew = v + (i + 0.5f) * Vector3.right * (HandCardInfos.Hand_CARD_SPACE + HandCardInfos.HAND_CARD_SIZE.x);
                    }
                    else
                    {
                        if (i < 3)
                        {
                            vnew = v + i * Vector3.right * (HandCardInfos.Hand_CARD_SPACE + HandCardInfos.HAND_CARD_SIZE.x);
                        }
                        else
                        {
                            vnew = HandCardInfos.TWO_LINE_DOWN_FIRST_POSTION + (i - 3) * Vector3.right * (HandCardInfos.Hand_CARD_SPACE + HandCardInfos.HAND_CARD_SIZE.x);
                        }
                    }
                    sq.Join(handCardRoot.GetChild(i).DOLocalMove(vnew, 0.5f));
                }
            }
            sq.OnComplete(() =>
                {
                    // An empty hand has nothing to fade or re-lay, so callback runs at once.
                    if (handCardRoot.childCount == 0)
                    {
                        callback?.Invoke();
                        return;
                    }

                    Action cb = () =>
                    {
                        // Exactly three cards means the hand fits on one row, so their y moves to
                        // the single-row height after shrinking from a two-row hand.
                        if (handCardRoot.childCount == 3)
                        {
                            Sequence sq1 = DOTween.Sequence();
                            for (int i = 0; i < handCardRoot.childCount; i++)
                            {
                                sq1.Join(handCardRoot.GetChild(i).DOLocalMoveY(HandCardInfos.ONE_LINE_FIRST_POSTION.y, 0.5f));
                            }
                            sq1.OnComplete(() =>
                            {
                                callback?.Invoke();
                            });
                        }
                        else
                        {
                            callback?.Invoke();
                        }
                    };

                    Transform card = handCardRoot.GetChild(handCardRoot.childCount - 1);
                    // The last child is the drawn card only when a card was added; an already
                    // opaque last card skips the fade.
                    if (card.GetComponent<CanvasGroup>().alpha == 1)
                    {
                        cb?.Invoke();
                    }
                    else
                    {
                        card.GetComponent<CanvasGroup>().DOFade(1f, 1f).OnComplete(() =>
                        {
                            cb?.Invoke();
                        });
                    }
                });
        }

        /// <summary>
        /// Runs the tile-break effect: adds the burn component once, swaps to the burn material,
        /// enlarges the copy toward the overlay center with a 5 degree wobble, then hands callback
        /// to StartDestroy.
        /// </summary>
        private void AnimDestroyTile(GameObject imageGo, Action callback)
        {
            if (imageGo.GetComponent<Saboteur_Destroy>() == null)
            {
                imageGo.AddComponent<Saboteur_Destroy>();
            }
            imageGo.GetComponent<Image>().material = burnMat;
            imageGo.GetComponent<Saboteur_Destroy>().Init();
            float time = 2f;
            Vector3 rotation = imageGo.transform.localRotation.eulerAngles;
            Sequence sq = DOTween.Sequence();

            // The wobble turns 5 degrees over the first eighth of the 2 seconds, then the inserted
            // tween turns back over the remaining seven eighths, so both end together.
            sq.Append(imageGo.transform.DOLocalMove(Vector3.zero, time).SetEase(Ease.Linear))
                .Join(imageGo.transform.DOScale(Vector3.one * 2, time))
                .Join(imageGo.transform.DORotate(rotation + Vector3.forward * 5, time / 8).SetEase(Ease.OutCirc))
                .Insert(time / 8, imageGo.transform.DORotate(rotation, time / 8 * 7).SetEase(Ease.OutCirc))
                .AppendInterval(0.5f)
                .OnComplete(() =>
                {
                    gvoiceCtrl.PlayProcessAudio(processAudioType.Destroy, null);
                    imageGo.GetComponent<Saboteur_Destroy>().StartDestroy(1f, callback);
                });
        }

        /// <summary>
        /// Reveals a peeked maze card to the local player: the real cell is hidden, a card copy
        /// flips face up at the center for 2 seconds, flips back on its return, and the cell
        /// reappears. callback is called directly, so it must not be null.
        /// </summary>
        private void ShowPeekCard(int posIndex, int peekCardId, Action callback)
        {
            mazeRoot.GetChild(posIndex).Find("ImageCard").gameObject.SetActive(false);

            string prefabName = "card" + peekCardId;
            GameObject cardGo = Instantiate(cardPrefabs.Find(c => c.name == prefabName), animRoot, false);
            var cardPos = mazeRoot.GetChild(posIndex).transform.position;
            cardGo.transform.position = cardPos;
            var vOriginPos = cardPos;
            var vOriginScale = cardGo.transform.localScale;

            float time0 = 0.5f;
            float time1 = 2f;
            Sequence sq = DOTween.Sequence();

            // Timeline with time0 0.5 and time1 2: the front turns in at 0.25 seconds, the hold
            // ends at 2.5, and the back turns in again at 2.75, half way through the 0.5 second
            // return.
            sq.Append(cardGo.transform.DOLocalMove(Vector3.zero, time0))
                .Join(cardGo.transform.DOScale(Vector3.one, time0))
                .Join(cardGo.transform.Find("Back").DOLocalRotate(Vector3.right * 90, time0 / 2))
                .Join(cardGo.transform.DOLocalRotate(Vector3.forward * 30, time0 / 4).SetEase(Ease.OutCirc))
                .Insert(time0 / 2, cardGo.transform.Find("Front").DOLocalRotate(Vector3.zero, time0 / 2))
                .Insert(time0 / 2, cardGo.transform.DOLocalRotate(Vector3.zero, time0 / 2).SetEase(Ease.OutCirc))
                .AppendInterval(time1)
                .Append(cardGo.transform.DOMove(vOriginPos, time0))
                .Join(cardGo.transform.DOScale(vOriginScale, time0))
                .Join(cardGo.transform.Find("Front").DOLocalRotate(Vector3.right * 90, time0 / 2))
                .Join(cardGo.transform.DOLocalRotate(Vector3.forward * 30, time0 / 4).SetEase(Ease.OutCirc))
                .Insert(time0 + time1 + time0 / 2, cardGo.transform.Find("Back").DOLocalRotate(Vector3.zero, time0 / 2))
                .Insert(time0 + time1 + time0 / 2, cardGo.transform.DOLocalRotate(Vector3.zero, time0 / 2).SetEase(Ease.OutCirc))
                .OnComplete(() =>
                {
                    mazeRoot.GetChild(posIndex).Find("ImageCard").gameObject.SetActive(true);
                    Destroy(cardGo.gameObject);
                    callback();
                    //窥探地图结束
                });

        }

        /// <summary>
        /// Moves the repair card from its source to the overlay center in 1.2 seconds, pauses 0.5
        /// seconds, then flies it to the target seat while shrinking to 0.3, and destroys it before
        /// the callback.
        /// </summary>
        private void AnimRepair(int playerIndex, int playerToIndex, int cardId, int cardIndex, int repairType, Action callback)
        {
            GameObject goCard;
            if (playerIndex == Saboteur_GameData.Instance().myIndex)
            {
                goCard = handCardRoot.GetChild(cardIndex).gameObject;
            }
            else
            {
                // Other players' cards are rebuilt from the "card" + cardId prefab at their seat,
                // starting at 0.3 scale like a seat-sized card.
                string cardName = "card" + cardId;
                goCard = Instantiate(cardPrefabs.Find(c => c.name == cardName), playerRoot.GetChild(playerIndex), false);
                goCard.transform.localScale = Vector3.one * 0.3f;
            }
            goCard.transform.SetParent(animRoot, true);

            float time = 1.2f;

            Sequence sq = DOTween.Sequence();

            sq.Append(goCard.transform.DOLocalMove(Vector3.zero, time))
                .Join(goCard.transform.DOScale(Vector3.one, time))
                .AppendInterval(0.5f)
                .Append(goCard.transform.DOMove(playerRoot.GetChild(playerToIndex).position, time))
                .Join(goCard.transform.DOScale(Vector3.one * (float)0.3, time))
                .OnComplete(() =>
                {
                    Destroy(goCard);
                    callback?.Invoke();
                });
        }

        /// <summary>
        /// Same flight as AnimRepair for a break card, ending at the seat whose tool was broken.
        /// </summary>
        private void AnimBroke(int playerIndex, int playerToIndex, int cardId, int cardIndex, int brokeType, Action callback)
        {
            GameObject goCard;
            if (playerIndex == Saboteur_GameData.Instance().myIndex)
            {
                goCard = handCardRoot.GetChild(cardIndex).gameObject;
            }
            else
            {
                string cardName = "card" + cardId;
                goCard = Instantiate(cardPrefabs.Find(c => c.name == cardName), playerRoot.GetChild(playerIndex), false);
                goCard.transform.localScale = Vector3.one * 0.3f;
            }
            goCard.transform.SetParent(animRoot, true);

            float time = 1.2f;

            Sequence sq = DOTween.Sequence();

            sq.Append(goCard.transform.DOLocalMove(Vector3.zero, time))
                .Join(goCard.transform.DOScale(Vector3.one, time))
                .AppendInterval(0.5f)
                .Append(goCard.transform.DOMove(playerRoot.GetChild(playerToIndex).position, time))
                .Join(goCard.transform.DOScale(Vector3.one * (float)0.3, time))
                .OnComplete(() =>
                {
                    Destroy(goCard);
                    callback?.Invoke();
                });
        }

        /// <summary>
        /// Flies a discarded card to the top "ImageRemove" spot in 1 second; for other players the
        /// "card0" prefab is used since the discarded card id is not read.
        /// </summary>
        private void AnimRemove(int playerIndex, int cardIndex, Action callback)
        {
            GameObject goCard;
            if (playerIndex == Saboteur_GameData.Instance().myIndex)
            {
                goCard = handCardRoot.GetChild(cardIndex).gameObject;
            }
            else
            {
                string cardName = "card" + 0;
                goCard = Instantiate(cardPrefabs.Find(c => c.name == cardName), playerRoot.GetChild(playerIndex), false);
                goCard.transform.localScale = Vector3.one * 0.3f;
            }
            goCard.transform.SetParent(animRoot, true);

            Sequence sq = DOTween.Sequence();

            sq.Append(goCard.transform.DOMove(top.Find("ImageRemove").position, 1f))
                .Join(goCard.transform.DOScale(Vector3.one * (float)0.3, 1f))
                .OnComplete(() =>
                {
                    Destroy(goCard.gameObject);
                    callback.Invoke();
                });
        }

        /// <summary>
        /// Starts a round: deals the role cards, pauses the tutorial guide at the mid point of that
        /// animation, then rebuilds the hand and fades each card in for 0.3 seconds with a draw
        /// sound, so five cards take 1.5 seconds before messageEndCallback.
        /// </summary>
        internal void AnimStart(Action messageEndCallback)
        {
            Debug.Log(string.Format("开始第{0}回合", Saboteur_GameData.Instance().bigRound));
            AnimChooseRole(Saboteur_GameData.Instance().PlayerDataList.Count, () =>
            {
                UpdateHandCard();

                foreach (Transform item in handCardRoot)
                {
                    item.GetComponent<CanvasGroup>().alpha = 0f;
                }
                Sequence sq = DOTween.Sequence();
                //动画
                foreach (Transform item in handCardRoot)
                {
                    // Appending rather than joining makes the cards appear one after another.
                    sq.Append(item.GetComponent<CanvasGroup>().DOFade(1f, 0.3f)
                        .OnStart(() =>
                        {
                            gvoiceCtrl.PlayProcessAudio(processAudioType.GetCard, null);
                        }));
                }
                sq.OnComplete(() =>
                {
                    Debug.Log("OnComplete");
                    messageEndCallback?.Invoke();
                });
            }, () =>
            {
                if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
                {
                    gameGuide.PauseAnim();
                }
            });
        }

        /// <summary>
        /// Deals role cards: the player count picks how many roles[0] and roles[1] cards are shown,
        /// each fading in over 3 / total seconds. After middleCallback they flip, gather to the
        /// center at random moments within the first second, and from 1.5 seconds the first
        /// playerCount cards fly to the seats. Then the roles are shown and the temporary root is
        /// destroyed.
        /// </summary>
        private void AnimChooseRole(int playerCount, Action callback, Action middleCallback)
        {
            int numSaboteur = 0;
            int numSherifdoRole = 0;

            switch (playerCount)
            {
                case 3:
                    numSaboteur = 3;
                    numSherifdoRole = 1;
                    break;
                case 4:
                    numSaboteur = 4;
                    numSherifdoRole = 1;
                    break;
                case 5:
                    numSaboteur = 4;
                    numSherifdoRole = 2;
                    break;
                case 6:
                    numSaboteur = 5;
                    numSherifdoRole = 2;
                    break;
                case 7:
                    numSaboteur = 5;
                    numSherifdoRole = 3;
                    break;
                    case 8:
                    numSaboteur = 6;
                    numSherifdoRole = 3;
                    break;
                    case 9:
                    numSaboteur = 7;
                    numSherifdoRole = 3;
                    break;
                default:
                    // Counts outside 3-9 fall back to playerCount plus one extra card.
                    numSaboteur = playerCount;
                    numSherifdoRole = 1;
                    break;
            }
            // For example 5 players give 4 + 2 = 6 cards, each fading in for 0.5 seconds; the
            // chooseRoot prefab needs at least that many children.
            int totalNum = numSaboteur + numSherifdoRole;

            Transform chooseRoleRoot = Instantiate(chooseRoot, transform, false).transform;
            // Sibling order sets UGUI draw order, so this places the dealing overlay at a fixed
            // layer among GameRoot's children.
            chooseRoleRoot.SetSiblingIndex(7);
            Sequence sq = DOTween.Sequence();

            float time = 3f;
            for (int i = 0; i < totalNum; i++)
            {
                Transform image = chooseRoleRoot.GetChild(i).Find("ImageFront");
                if (i < numSaboteur)
                {
                    image.GetComponent<Image>().sprite = roles[0];
                }
                else
                {
                    image.GetComponent<Image>().sprite = roles[1];
                }
                sq.Append(image.GetComponent<Image>().DOFade(1, time / totalNum));
            }

            sq.AppendCallback(() =>
            {
                middleCallback?.Invoke();
            }).AppendInterval(1f);

            for (int i = 0; i < totalNum; i++)
            {
                var roleItem = chooseRoleRoot.GetChild(i);
                sq.Join(roleItem.Find("ImageFront").DORotate(new Vector3(0, 90, 0), 0.5f).OnComplete(() =>
                    roleItem.Find("ImageBack").DORotate(new Vector3(0, 0, 0), 0.5f)));
            }

            sq.AppendInterval(0.5f).OnComplete(() =>
            {
                Sequence sq1 = DOTween.Sequence();
                // playerCount + 1 cards gather to the center, which never exceeds totalNum for 3-9
                // players or the fallback.
                for (int i = 0; i < playerCount + 1; i++)
                {
                    sq1.Insert(UnityEngine.Random.Range(0f, 1f), chooseRoleRoot.GetChild(i).DOLocalMove(Vector3.zero, 0.5f));
                }
                for (int i = 0; i < playerCount; i++)
                {
                    Vector3 wordPos = playerRoot.GetChild(i).Find("ImageRole").position;

                    sq1.Insert(1.5f, chooseRoleRoot.GetChild(i).DOMove(wordPos, 1f))
                        .Insert(1.5f, chooseRoleRoot.GetChild(i).DOScale(Vector3.one * 0.246f, 1f));
                }

                sq1.OnComplete(() =>
                {
                    UpdateRole();
                    Destroy(chooseRoleRoot.gameObject);
                    callback?.Invoke();
                });
            });
        }

        /// <summary>
        /// Reveals each treasure card in turn: the cell is hidden, a copy flips face up over 0.5
        /// seconds with a sound, stays 1.5 seconds, then the cell is drawn with the real id.
        /// Appending the sub-sequences makes the reveals run one after another.
        /// </summary>
        internal void ShowTreasure(Dictionary<string, Stack<int>> passWayDict, Dictionary<string, int> treasureDict, Action messageEndCallback)
        {
            float time = 0.5f;
            Sequence sq = DOTween.Sequence();

            foreach (var item in treasureDict)
            {
                Sequence sq1 = DOTween.Sequence();
                int pos = int.Parse(item.Key);
                int cardId = item.Value;
                mazeRoot.GetChild(pos).Find("ImageCard").gameObject.SetActive(false);

                string prefabName = "card" + item.Value;
                GameObject cardGo = Instantiate(cardPrefabs.Find(c => c.name == prefabName), animRoot, false);
                cardGo.transform.position = mazeRoot.GetChild(pos).transform.position;

                sq1.Append(cardGo.transform.Find("Back").DOLocalRotate(Vector3.right * 90, time / 2))
                    .Join(cardGo.transform.DOLocalRotate(Vector3.forward * 30, time / 4).SetEase(Ease.OutCirc))
                    .Insert(time / 2, cardGo.transform.Find("Front").DOLocalRotate(Vector3.zero, time / 2))
                    .Insert(time / 2, cardGo.transform.DOLocalRotate(Vector3.zero, time / 2).SetEase(Ease.OutCirc))
                    .AppendInterval(1.5f)
                    .OnStart(() =>
                    {
                        // Card id 4 selects the TreasureGold clip; every other id plays
                        // TreasureStone.
                        if (cardId == 4)
                        {
                            gvoiceCtrl.PlayProcessAudio(processAudioType.TreasureGold, null);
                        }
                        else
                        {
                            gvoiceCtrl.PlayProcessAudio(processAudioType.TreasureStone, null);
                        }
                    })
                    .OnComplete(() =>
                    {
                        Destroy(cardGo.gameObject);
                        UpdataOneTile(pos, cardId);
                    });

                sq.Append(sq1);
            }
            sq.OnComplete(() =>
            {
                messageEndCallback?.Invoke();
            });
        }

        /// <summary>
        /// Scales a size by width / 750 on both axes, keeping its aspect; on a 1500-pixel-wide
        /// screen 100 × 50 becomes 200 × 100.
        /// </summary>
        public Vector2 getRealSizeToFitterScreen(Vector2 size)
        {
            int w = Screen.width;
            int h = Screen.height;
            float resW = w / 750F * size.x;
            float resH = w / 750F * size.y;
            return new Vector2(resW, resH);
        }

        /// <summary>
        /// Maps a position from a 750 × 1334 design space to pixels with separate axis factors; on
        /// a 1080 × 1920 screen x is multiplied by 1.44 and y by about 1.439.
        /// </summary>
        public Vector3 getRealPositionToFitterScreen(Vector3 position)
        {
            int w = Screen.width;
            int h = Screen.height;
            float resW = w / 750F * position.x;
            float resH = h / 1334f * position.y;

            return new Vector3(resW, resH, 0);
        }

        /// <summary>
        /// The inverse of getRealPositionToFitterScreen: converts screen pixels back into the 750 ×
        /// 1334 design space.
        /// </summary>
        public Vector3 getAspectPositionToFitterScreen(Vector3 position)
        {
            int w = Screen.width;
            int h = Screen.height;
            float resW = 750F / w * position.x;
            float resH = 1334F / h * position.y;
            return new Vector3(resW, resH, 0);
        }

        /// <summary>
        /// Opens the chat dialog under the parent path that CommonFunc reports for the current
        /// scene.
        /// </summary>
        public void OnClick_Chat()
        {
            string strParentPath = CommonFunc.GetChatParentPathInScene();
            CommonFunc.ShowChatDlg(strParentPath);
        }

        /// <summary>
        /// Leaves the game: hides the root and clears the playing flag, asks to leave the room only
        /// in Watch mode, resets game data, then sets the mode back to Online so the next entry
        /// starts online.
        /// </summary>
        public void OnClick_Return()
        {
            gvoiceCtrl.PlayClickAudio(clickAudioType.BtnReturn, null);

            gameObject.SetActive(false);
            NetManager.Instance().userData.bIsPlaying = false;
            if (Saboteur_GameData.Instance().runMode == RunMode.Watch)
            {
                NetManager.Instance().RequestLeaveRoom();
            }
            Saboteur_GameData.Instance().ResetData();
            Saboteur_GameData.Instance().runMode = RunMode.Online;
            CommonFunc.FinishGame();
        }

        /// <summary>
        /// Opens the rules panel; in the tutorial this also reports the action as finished to the
        /// guide.
        /// </summary>
        public void OnClick_Explain()
        {
            explainRoot.gameObject.SetActive(true);

            if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
            {
                gameGuide.actionFinishCallback(null);
            }
        }

        /// <summary>
        /// Closes the rules panel and, in the tutorial, again notifies the guide so it can advance.
        /// </summary>
        public void OnClick_CloseExplain()
        {
            explainRoot.gameObject.SetActive(false);
            if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
            {
                gameGuide.actionFinishCallback(null);
            }
        }
    }
}
