/*
 * Drives the top bar: a quit button whose effect depends on the run mode, and a countdown shown in
 * textTime. StartCountDown sets the total and calls UpdateDownTimeImage once a second, which shows
 * the value, then decrements it and plays warnings on the local player's turn. StopCountDown
 * cancels the repeat and shows 0.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Cita_PanelTop : MonoBehaviour
{
    [SerializeField]
    private Text textTime;

    private int actionTotalTime;

    public void OnClickedQuit()
    {
        if (Cita_Game.Instance().IsRunMode(RunMode.Online))
        {
            Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
            // Online games block quitting; only the click sound and a message follow.
            CommonFunc.ShowMessage("您正在游戏中不能退出游戏！", 0f, null);
        }
        else if (Cita_Game.Instance().IsRunMode(RunMode.Watch))
        {
            Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
            NetManager.Instance().RequestLeaveRoom();
            SceneManager.LoadScene("Hall");
        }
        else if (Cita_Game.Instance().IsRunMode(RunMode.Single))
        {
            // Single-player games tear down the robot judge before returning to the hall.
            Cita_RobotGameJudge.Instance().GameDestroy();
            Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
            NetManager.Instance().RequestLeaveRoom();
            SceneManager.LoadScene("Hall");
        }
    }

    public void StartCountDown(int time)
    {
        // Zero or negative totals are ignored, so any running countdown keeps going.
        if (time <= 0)
            return;
        StopCountDown();
        this.actionTotalTime = time;
        if (base.IsInvoking("UpdateDownTimeImage"))
            base.CancelInvoke("UpdateDownTimeImage");
        base.InvokeRepeating("UpdateDownTimeImage", 0f, 1f);
    }

    public void StopCountDown()
    {
        this.actionTotalTime = 0;
        base.CancelInvoke("UpdateDownTimeImage");
        this.textTime.text = this.actionTotalTime.ToString();
    }

    private void UpdateDownTimeImage()
    {
        // Example: StartCountDown(12) shows 12, 11, … 0 over thirteen ticks; after that the value
        // goes negative and the text stays at 0 until stopped.
        if (this.actionTotalTime >= 0)
        {
            if (this.actionTotalTime == 10 && Cita_Game.Instance().GetCurrentUserid() == NetManager.Instance().userData.userid)
            {
                Cita_AudioManager.Instance.PlaySpecialSound("music_countdown_time10");
            }
            else if (this.actionTotalTime <= 5 && Cita_Game.Instance().GetCurrentUserid() == NetManager.Instance().userData.userid)
            {
                Cita_AudioManager.Instance.PlaySpecialSound("music_countdown_time5");
            }
            this.textTime.text = this.actionTotalTime.ToString();    
        }
        this.actionTotalTime--;
    }
}
