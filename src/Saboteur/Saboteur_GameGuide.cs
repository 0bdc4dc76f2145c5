using System;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Saboteur
{
    /// <summary>
    /// The tutorial (Saboteur_GameRootControl.gameGuide): its pages are its children, shown one
    /// after another. A page moves on when the guided action is done (actionFinishCallback) or,
    /// for a page that waits for the table, when the message queue has run dry (StepEndCallback).
    /// A page named after a Step sets step while it shows.
    /// </summary>
    public class Saboteur_GameGuide : MonoBehaviour
    {
        public enum Step
        {
            None,
            _15_01_Remove
        }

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
        /// Called with the action the player made on a guided page (null when the page only asked
        /// for a click); by default it moves to the next page.
        /// </summary>
        public Action<JsonData> actionFinishCallback;

        private int pageIndex = -1;
        private bool isPaused;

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
            pageIndex = -1;
            NextStep();
        }

        private void OnActionFinish(JsonData actionData)
        {
            NextStep();
        }

        /// <summary>
        /// The table has handled every message: a paused animation goes on, else the next page.
        /// </summary>
        public void StepEndCallback()
        {
            if (isPaused)
            {
                isPaused = false;
                Time.timeScale = 1;
                return;
            }
            NextStep();
        }

        /// <summary>
        /// Stops the game's clock, and so its running animations, while the page explains them;
        /// StepEndCallback or the next action starts it again.
        /// </summary>
        public void PauseAnim()
        {
            isPaused = true;
            Time.timeScale = 0;
        }

        private void NextStep()
        {
            if (isPaused)
            {
                isPaused = false;
                Time.timeScale = 1;
            }
            if (pageIndex >= 0 && pageIndex < transform.childCount)
            {
                transform.GetChild(pageIndex).gameObject.SetActive(false);
            }
            pageIndex++;
            if (pageIndex >= transform.childCount)
            {
                FinishGuide();
                return;
            }
            Transform page = transform.GetChild(pageIndex);
            page.gameObject.SetActive(true);
            step = Enum.IsDefined(typeof(Step), page.name) ? (Step)Enum.Parse(typeof(Step), page.name) : Step.None;
        }

        /// <summary>
        /// 引导结束，回到大厅
        /// </summary>
        public void FinishGuide()
        {
            gameObject.SetActive(false);
            step = Step.None;
            Saboteur_GameData.Instance().ResetData();
            Saboteur_GameData.Instance().runMode = RunMode.Online;
            NetManager.Instance().RequestLeaveRoom();
            SceneManager.LoadScene("Hall");
        }
    }
}
