using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Saboteur
{
    /// <summary>
    /// The tutorial (Saboteur_GameRootControl.gameGuide): a scripted game of three seats, the player
    /// (userid -1) and two robots, that stands in for the server. Its steps feed the table the
    /// messages a server would send; a step moves on when the table has handled them all
    /// (StepEndCallback) or when the player made the guided move (actionFinishCallback), which the
    /// guide answers with the move's result. A child page named after a step shows while it runs.
    /// </summary>
    public class Saboteur_GameGuide : MonoBehaviour
    {
        public enum Step
        {
            None,
            _01_Deal,       //发牌与身份
            _05_01_Place,   //摆放地图牌
            _15_01_Remove,  //丢弃手牌
            _20_End         //结算
        }

        private const int SELF_ID = -1;

        private static Saboteur_GameGuide instance = null;

        public static Saboteur_GameGuide Instance()
        {
            if (instance == null)
            {
                instance = Saboteur_GameRootControl.Instance().gameGuide;
            }
            return instance;
        }

        public Step step = Step.None;

        /// <summary>
        /// Called with the action the player made on a guided step, or with null when a card was only
        /// tapped or a page clicked.
        /// </summary>
        public Action<JsonData> actionFinishCallback;

        private bool isPaused;
        // 等待桌面处理完喂给它的消息（消息队列空了会通知，可能不止一次）
        private bool waitingForTable;
        private int round;
        private int cardStackCount = 40;
        // 引导中玩家手牌与摸牌顺序
        private List<int> handCards = new List<int> { 5, 22, 25, 31, 21, 6 };
        private Queue<int> drawCards = new Queue<int>(new int[] { 7, 9 });

        void Awake()
        {
            instance = this;
            actionFinishCallback = OnActionFinish;
        }

        void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        public void StartGuide()
        {
            Saboteur_GameData.Instance().runMode = RunMode.Tutorial;
            gameObject.SetActive(true);
            EnterStep(Step._01_Deal);
            Feed(MsgCode_Saboteur.START, StartBody());
            Feed(MsgCode_Saboteur.PLAYER_RECV_START_TURN, TurnBody("{\"5\":[[37,1,1],[41,1,0]],\"6\":[]}"));
        }

        private void OnActionFinish(JsonData actionData)
        {
            // 暂停的动画由一次点击继续
            if (isPaused)
            {
                Resume();
                return;
            }
            if (actionData == null)
            {
                // 只有结算页等一次点击
                if (step == Step._20_End)
                {
                    FinishGuide();
                }
                return;
            }
            int action = (int)actionData["action"];
            if ((step == Step._05_01_Place && action == 1) || (step == Step._15_01_Remove && action == 6))
            {
                Feed(MsgCode_Saboteur.PLAYER_RECV_ACTION, ResultBody(actionData));
            }
        }

        /// <summary>
        /// The table has handled every message: a paused animation goes on, else the next step.
        /// </summary>
        public void StepEndCallback()
        {
            if (isPaused)
            {
                Resume();
                return;
            }
            if (!waitingForTable)
            {
                return;
            }
            waitingForTable = false;
            switch (step)
            {
                case Step._01_Deal:
                    EnterStep(Step._05_01_Place);
                    break;
                case Step._05_01_Place:
                    // 放好了地图牌：下一回合教丢弃
                    EnterStep(Step._15_01_Remove);
                    Feed(MsgCode_Saboteur.PLAYER_RECV_START_TURN, TurnBody("{\"22\":[],\"6\":[]}"));
                    break;
                case Step._15_01_Remove:
                    if (round >= 2)
                    {
                        EnterStep(Step._20_End);
                        Feed(MsgCode_Saboteur.SCORE, ScoreBody());
                    }
                    break;
            }
        }

        /// <summary>
        /// Stops the game's clock, and so its running animations, while the page explains them; a
        /// click or the end of the messages starts it again.
        /// </summary>
        public void PauseAnim()
        {
            isPaused = true;
            Time.timeScale = 0;
        }

        private void Resume()
        {
            isPaused = false;
            Time.timeScale = 1;
        }

        private void EnterStep(Step next)
        {
            step = next;
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform page = transform.GetChild(i);
                page.gameObject.SetActive(page.name == next.ToString());
            }
        }

        private void Feed(int code, JsonData body)
        {
            waitingForTable = true;
            MessageBaseBean msg = new MessageBaseBean();
            msg.code = code;
            msg.body = body.ToJson();
            NetManager.Instance().netRecvMsg.gameRecvMsg.RecvMessageInGame(string.Empty, msg);
        }

        private JsonData StartBody()
        {
            string players = "[{\"userid\":-1,\"nickName\":\"" + NetManager.Instance().userData.nickname + "\",\"role\":0,\"brokenToolList\":[],\"handCardList\":" + JsonMapper.ToJson(handCards) + ",\"peekList\":[]}," +
                "{\"userid\":-101,\"nickName\":\"机器人1号\",\"role\":1,\"brokenToolList\":[1],\"handCardList\":[],\"peekList\":[]}," +
                "{\"userid\":-102,\"nickName\":\"机器人2号\",\"role\":0,\"brokenToolList\":[],\"handCardList\":[],\"peekList\":[]}]";
            JsonData body = new JsonData();
            body["playerdatalist"] = players;
            body["mapinfo"] = "{\"0\":1,\"2\":1,\"4\":1,\"42\":2}";
            body["playerscoreslist"] = "[{\"playerId\":-1,\"score\":0},{\"playerId\":-101,\"score\":0},{\"playerId\":-102,\"score\":0}]";
            body["cardstackcount"] = cardStackCount;
            body["biground"] = 1;
            body["treasureshownlist"] = "[0,0,0]";
            return body;
        }

        private JsonData TurnBody(string availableDict)
        {
            JsonData body = new JsonData();
            body["userid"] = SELF_ID;
            body["playerindex"] = 0;
            body["availabledict"] = availableDict;
            return body;
        }

        /// <summary>
        /// What the server answers to the player's move: the card leaves the hand and the next one of
        /// the pile is drawn.
        /// </summary>
        private JsonData ResultBody(JsonData actionData)
        {
            int cardIndex = (int)actionData["cardindex"];
            int cardId = handCards[cardIndex];
            int getCardId = drawCards.Dequeue();
            handCards.RemoveAt(cardIndex);
            handCards.Add(getCardId);
            round++;
            cardStackCount--;

            JsonData body = new JsonData();
            body["userid"] = SELF_ID;
            body["playerindex"] = 0;
            body["round"] = round;
            body["cardstackcount"] = cardStackCount;
            body["handcardlist"] = JsonMapper.ToJson(handCards);
            body["getcardid"] = getCardId;
            body["action"] = (int)actionData["action"];
            body["cardindex"] = cardIndex;
            if ((int)actionData["action"] == 1)
            {
                body["cardid"] = cardId;
                body["posindex"] = (int)actionData["posindex"];
                body["rotate"] = (int)actionData["rotate"];
            }
            return body;
        }

        private JsonData ScoreBody()
        {
            JsonData body = new JsonData();
            body["playerscores"] = "[3,0,2]";
            body["playerscoreslist"] = "[{\"playerId\":-1,\"score\":3},{\"playerId\":-101,\"score\":0},{\"playerId\":-102,\"score\":2}]";
            return body;
        }

        /// <summary>
        /// 引导结束，回到大厅
        /// </summary>
        public void FinishGuide()
        {
            gameObject.SetActive(false);
            step = Step.None;
            Time.timeScale = 1;
            Saboteur_GameData.Instance().ResetData();
            Saboteur_GameData.Instance().runMode = RunMode.Online;
            NetManager.Instance().RequestLeaveRoom();
            SceneManager.LoadScene("Hall");
        }
    }
}
