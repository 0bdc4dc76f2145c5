/*
 * Drives the bottom bar of the game screen: a per-frame turn countdown with warning sounds, flag
 * and tile counters, voice buttons, and the OK/Cancel pair. OnClick_OK reads btnMode, which
 * SetBtnsVisible sets, to either confirm the placed tile (mode 0) or confirm the flag step (mode
 * 1). Each path waits 0.3 s through Invoke before it shows the next buttons or calls RoundEnd.
 * RoundEnd either sends the round result to the server or starts the next round locally.
 */
using UnityEngine;
using UnityEngine.UI;

public class CCS_GameBottomDlg : MonoBehaviour
{
    /// <summary>
    /// Seconds left in the turn; Update counts it down and clamps it at 0.
    /// </summary>
    private float fCountdown = 0f;
    /// <summary>
    /// 0 while OK confirms tile placement, 1 while OK and Cancel confirm the flag step; OnClick_OK
    /// reads it.
    /// </summary>
    private int btnMode = 0;

    [SerializeField]
    private Sprite sprMicOff;
    [SerializeField]
    private Sprite sprMicOn;
    [SerializeField]
    private Sprite sprSpeakerOff;
    [SerializeField]
    private Sprite sprSpeakerOn;
    private Transform transEnd;
    /// <summary>
    /// Whole-second marks at which a countdown sound plays. They are matched in order through
    /// playIndex, and because the count only falls, the array must stay descending.
    /// </summary>
    private int[] playCountdownTimeArray = new int[] { 15, 10, 5, 4, 3, 2, 1, 0 };
    private CCS_TilesMgr tilesMgr = null;
    private Text textCountdown;
    /// <summary>
    /// Index of the next mark to match. It equals the array length once every mark is used or the
    /// countdown is stopped.
    /// </summary>
    int playIndex = 0;

    // Start is called before the first frame update
    void Start()
    {
        // The end dialog and the tile manager are cached so RefreshCountdown can mute the warning
        // while the game end panel is open or a flag is flying.
        GameObject goEnd = GameObject.Find("/Canvas");
        if (goEnd != null)
        {
            this.transEnd = goEnd.transform.Find("GameEnd");
        }

        GameObject goTileRoot = GameObject.Find("TileRoot");
        if (goTileRoot != null)
        {
            tilesMgr = goTileRoot.GetComponent<CCS_TilesMgr>();
        }

        textCountdown = transform.Find("TextCountDown").GetComponent<Text>();
        // Loading the room timeout and drawing it right away shows the full time before the first
        // Update.
        ResetCountdownTime();
        RefreshCountdown();
    }

    public void RefreshChatVoice()
    {
        Transform transMic = transform.Find("ButtonMic");
        Transform transSpeaker = transform.Find("ButtonSpeaker");
        if (CCS_Data.runMode == RunMode.Single)
        {
            transMic.gameObject.SetActive(false);
            transSpeaker.gameObject.SetActive(false);
        }

        Image imageMic = transMic.GetComponent<Image>();
        Image imageSpeaker = transSpeaker.GetComponent<Image>();
        if (GVoiceController.Instance().GetMicStatus())
        {
            imageMic.sprite = sprMicOn;
        }
        else
        {
            imageMic.sprite = sprMicOff;
        }
        
        if(GVoiceController.Instance().GetSpeakerStatus())
        {
            imageSpeaker.sprite = sprSpeakerOn;
        }
        else
        {
            imageSpeaker.sprite = sprSpeakerOff;
        }

        // Spectators always see the mic as off, whatever the voice service reports.
        if (CCS_Data.runMode == RunMode.Watch)
        {
            imageMic.sprite = sprMicOff;
        }

        // 回放隐藏
        GameObject goReplay = GameObject.Find("/Canvas/Replay");
        // An object at /Canvas/Replay marks a replay; in that case both voice buttons are hidden
        // after all the checks above.
        if (goReplay != null)
        {
            transMic.gameObject.SetActive(false);
            transSpeaker.gameObject.SetActive(false);
        }
    }

    public void ResetCountdownTime()
    {
        this.playIndex = 0;
        // The time comes from the current room's timeout, and playIndex restarts so every warning
        // mark can play again.
        fCountdown = NetManager.Instance().userData.curRoomData.timeOut;
    }

    public void StopCountdownTime()
    {
        // Pushing playIndex to the array length stops any further warning sound, even though
        // Update keeps running.
        this.playIndex = this.playCountdownTimeArray.Length;
        this.fCountdown = 0f;
        textCountdown.text = "0s";
        Transform transTileTip = this.transform.Find("ImageTile");
        if (transTileTip != null)
        {
            transTileTip.gameObject.SetActive(false);
        }
    }
    
    public void UpdateFlagCount(int nCount)
    {
        Text text = transform.Find("FlagLeftCount").GetComponent<Text>();
        text.text = string.Format("{0}/7", nCount);
    }

    public void RefreshTileCount(int nCount)
    {
        Text textTileCount = transform.Find("TileLeftCount").GetComponent<Text>();
        textTileCount.text = nCount.ToString();
    }

    void RefreshCountdown()
    {
        // Truncation means 4.7 s left shows as 4s and matches the mark 4.
        int nCount = (int) fCountdown;
        if(textCountdown != null)
        {
            textCountdown.text = string.Format("{0}s", nCount);
        }
        // Example with a 20 s timeout: when the whole-second value first reaches 15, the first
        // sound plays and playIndex moves to 1, so the next match waits for 10. Matching is exact
        // and in order.
        if (this.playIndex < this.playCountdownTimeArray.Length && nCount == playCountdownTimeArray[playIndex])
        {
            // The mark is used up before the mute checks, so a muted mark is skipped rather than
            // tried again on the next frame.
            this.playIndex++;
            if(this.transEnd != null && this.transEnd.gameObject.activeSelf)
            {
                return;
            }

            if(this.tilesMgr != null && this.tilesMgr.IsAnimFlagFlying())
            {
                return;
            }
            CCS_AudioManager.Instance().PlayExfSound(AudioType.count_down);
        }
    }

    // Update is called once per frame
    void Update()
    {
        fCountdown -= Time.deltaTime;
        if (fCountdown < 0)
        {
            fCountdown = 0.0f;
        }
        RefreshCountdown();
    }

    public void SetBtnsVisible(bool bVisible, int mode = 0)
    {
        this.btnMode = mode;
        GameObject goCanvas = GameObject.Find("/Canvas");
        if (goCanvas != null)
        {
            bool visibleOKBtn = false;
            bool visibleCancelBtn = false;
            // Mode 0 shows only OK and mode 1 shows OK and Cancel. Any other mode hides both, as
            // does passing false.
            switch (mode)
            {
                case 0:
                    visibleOKBtn = bVisible;
                    break;
                case 1:
                    visibleOKBtn = bVisible;
                    visibleCancelBtn = bVisible;
                    break;
            }
            goCanvas.transform.Find("GameBottom/ButtonOK").gameObject.SetActive(visibleOKBtn); // Setting Active
            goCanvas.transform.Find("GameBottom/ButtonCancel").gameObject.SetActive(visibleCancelBtn); // Setting Active
        }
    }

    public void SetBtnsGrey(bool bGrey)
    {
        GameObject goCanvas = GameObject.Find("/Canvas");
        if(goCanvas == null)
        {
            return;
        }
        // The argument is written straight to interactable, so false disables both buttons and
        // true enables them.
        goCanvas.transform.Find("GameBottom/ButtonOK").GetComponent<Button>().interactable = bGrey;
        goCanvas.transform.Find("GameBottom/ButtonCancel").GetComponent<Button>().interactable = bGrey;
    }

    // bottom button callback
    public void OnClick_OK()
    {
        CCS_AudioManager.Instance().PlayExfSound(AudioType.btn_click);

        // The click sound plays first, but nothing else happens until the camera flag is on.
        if (!CCS_CameraController.bCameraIsON)
        {
            return;
        }

        switch (this.btnMode)
        {
            // Mode 0 confirms the placed tile. If GoNextStepFlag returns true, the camera zooms in
            // and CameraZoomInOver switches to mode 1 0.3 s later; otherwise the round ends
            // straight away.
            case 0:
            {
                this.SetBtnsVisible(false, this.btnMode);
                GameObject goTileRoot = GameObject.Find("TileRoot");
                CCS_TilesMgr tileMgr = goTileRoot.GetComponent<CCS_TilesMgr>();
                tileMgr.FinishNewTile();
                bool next = tileMgr.GoNextStepFlag();
                if (next) 
                {
                    tileMgr.ZoomInCamera();
                    Invoke("CameraZoomInOver", 0.3f);
                }
                else
                {
                    RoundEnd();
                }
            }
                break;
            // Mode 1 confirms the flag step. Single play hides the buttons while online play only
            // disables them; then the camera zooms out and RoundEnd runs 0.3 s later.
            case 1:
            {
                if (CCS_Data.runMode == RunMode.Single)
                {
                    this.SetBtnsVisible(false, this.btnMode);
                }
                else if (CCS_Data.runMode == RunMode.Online)
                {
                    this.SetBtnsGrey(false);
                }
                GameObject goTileRoot = GameObject.Find("TileRoot");
                CCS_TilesMgr tileMgr = goTileRoot.GetComponent<CCS_TilesMgr>();
                tileMgr.ZoomOutCamera();
                Invoke("CameraZoomOutOver", 0.3f);
            }
                break;
        }
        // In the tutorial this runs after the switch. A first OK (mode 0) sets btnMode to 1 and
        // asks CCS_Tutorial for step 6, and a later one asks for step 8; GoNextStep ignores the
        // request unless the tutorial is at that step.
        if (CCS_Data.runMode == RunMode.Tutorial)
        {
            GameObject goTgtorial = GameObject.Find("/Canvas/Tutorial");
            if (goTgtorial != null)
            {
                if (this.btnMode == 0)
                {
                    this.btnMode = 1;
                    goTgtorial.GetComponent<CCS_Tutorial>().GoNextStep(6);
                }
                else
                {
                    goTgtorial.GetComponent<CCS_Tutorial>().GoNextStep(8);
                }
            }
        }
    }

    void CameraZoomInOver()
    {
        // The tutorial shows its own OK button through its steps, so the OK/Cancel pair is not
        // shown here.
        if(CCS_Data.runMode == RunMode.Tutorial)
        {
            return;
        }

        this.SetBtnsVisible(true, 1);
    }

    void CameraZoomOutOver()
    {
        RoundEnd();
    }

    void RoundEnd()
    {
        GameObject goTileRoot = GameObject.Find("TileRoot");
        CCS_TilesMgr tileMgr = goTileRoot.GetComponent<CCS_TilesMgr>();
        // Run modes not listed below do nothing here.
        switch (CCS_Data.runMode)
        {
            // Online play reports the placed tile and the user id to the server; the next round is
            // not started here.
            case RunMode.Online:
                if (tileMgr.NewTile != null)
                {
                    CCS_TileController tileCtrl = tileMgr.NewTile.GetComponent<CCS_TileController>();
                    NetManager.Instance().netSendMsg.ccs.Send_GameRoundPrepareEnd(tileCtrl,NetManager.Instance().userData.userid);
                }
                break;
            case RunMode.Single:
                if (tileMgr.NewTile != null)
                {
                    CCS_TileController tileCtrl = tileMgr.NewTile.GetComponent<CCS_TileController>();
                    tileCtrl.PlaceBorder(0); //创建水印
                    // After the tile is marked, single play scores the last round and starts the
                    // next one locally, then resets the countdown and the tile count.
                    tileMgr.CalcLastRoundData(false);
                    tileMgr.RoundStart();
                    GameObject goBottomDlg = GameObject.Find("/Canvas/GameBottom");
                    if (goBottomDlg != null)
                    {
                        CCS_GameBottomDlg gameBottomDlg = goBottomDlg.GetComponent<CCS_GameBottomDlg>();
                        gameBottomDlg.ResetCountdownTime();
                        // The remaining tile count works out to maxTileCount minus the current
                        // index. With 72 tiles and index 10, nTileIndex is 9 and the counter shows
                        // 72 - 1 - 9 = 62.
                        int nTileIndex = tileMgr.GetCurTileIndex() - 1;
                        gameBottomDlg.RefreshTileCount(tileMgr.maxTileCount - 1 - nTileIndex);
                    }
                }
                break;
            case RunMode.Test:
                // Test mode starts the next round without checking for a new tile.
                tileMgr.CalcLastRoundData(false);
                tileMgr.RoundStart();
                break;
        }
    }

    public void OnClick_Cancel()
    {
        CCS_AudioManager.Instance().PlayExfSound(AudioType.btn_click);
        GameObject goTileRoot = GameObject.Find("TileRoot");
        CCS_TilesMgr tileMgr = goTileRoot.GetComponent<CCS_TilesMgr>();
        // Cancel puts the new tile back into its place-new-tile state and zooms out. It does not
        // change btnMode or the button visibility.
        tileMgr.RevertToPlaceNewTile();
        tileMgr.ZoomOutCamera();
    }

    public void UpdateHintBG(bool visible, string strHint = "")
    {
        GameObject goCanvas = GameObject.Find("/Canvas");
        Transform transHintBg = goCanvas.transform.Find("HintBG");
        if (transHintBg != null)
        {
            GameObject goHintBG = transHintBg.gameObject;
            goHintBG.SetActive(visible);
            if(visible)
            {
                Text textHint = goHintBG.GetComponentInChildren<Text>();
                // An empty hint keeps the text already in the panel, so the panel can be shown
                // again with its previous text.
                if(strHint.Length > 0)
                {
                    textHint.text = strHint;
                }
            }
        }
    }

    // bottom button callback
    public void OnClick_TileLibrary()
    {
        // The tile library cannot be opened during the tutorial.
        if (CCS_Data.runMode == RunMode.Tutorial)
        {
            return;
        }

        GameObject goCanvas = GameObject.Find("/Canvas");
        Transform transformTileLibrary = goCanvas.transform.Find("TileLibrary");
        transformTileLibrary.gameObject.SetActive(true); // Setting Active
    }

    public void OnClick_Mic()
    {
        // SwitchMic's return value picks the sprite: true shows the on sprite and false the off
        // one.
        if (GVoiceController.Instance().SwitchMic())
        {
            Transform transMic = transform.Find("ButtonMic");
            Image imageMic = transMic.GetComponent<Image>();
            imageMic.sprite = sprMicOn;
        }
        else
        {
            Transform transMic = transform.Find("ButtonMic");
            Image imageMic = transMic.GetComponent<Image>();
            imageMic.sprite = sprMicOff;
        }
        
    }

    public void OnClick_Speaker()
    {
        if (GVoiceController.Instance().SwitchSpeaker())
        {
            Transform transSpeaker = transform.Find("ButtonSpeaker");
            Image imageSpeaker = transSpeaker.GetComponent<Image>();
            imageSpeaker.sprite = sprSpeakerOn;
        }
        else
        {
            Transform transSpeaker = transform.Find("ButtonSpeaker");
            Image imageSpeaker = transSpeaker.GetComponent<Image>();
            imageSpeaker.sprite = sprSpeakerOff;
        }
    }

    public void OnClick_Chat()
    {
        string basePath = CommonFunc.GetChatParentPathInScene();
        CommonFunc.ShowChatDlg(basePath);
    }
}
