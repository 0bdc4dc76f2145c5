/*
 * Runs a scripted tutorial over the game screen. After the ask prompt, OnClick_Start hides the
 * voice and chat buttons, starts a game through the tile manager and shows the first step. Each
 * GoStep call shows the hint panels for the current step among stepProcess's children, updates the
 * bottom OK button and increments step. Steps advance from the Next button or from
 * CCS_GameBottomDlg through GoNextStep, and step 13 returns to the hall.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CCS_Tutorial : MonoBehaviour
{
    [SerializeField]
    private GameObject goAsk;
    [SerializeField]
    private GameObject stepProcess;
    [SerializeField]
    private Camera mainCamera;
    CCS_TilesMgr tilesMgr;
    Vector3 tilePos;

    /// <summary>
    /// Index of the step GoStep will run next, not the one on screen.
    /// </summary>
    int step = 0;
    public void OnClick_Jump()
    {
        SceneManager.LoadScene("Hall");
    }

    public void OnClick_Start()
    {
        goAsk.SetActive(false);
        stepProcess.SetActive(true);
        HideBtns();
        this.StartTutorial();
    }

    public void OnClick_Next()
    {
        this.GoStep();
    }

    private void HideBtns()
    {
        GameObject goCanvas = GameObject.Find("/Canvas/GameBottom");
        goCanvas.transform.Find("ButtonSpeaker").gameObject.SetActive(false);
        goCanvas.transform.Find("ButtonMic").gameObject.SetActive(false);
        goCanvas.transform.Find("ButtonChat").gameObject.SetActive(false);
    }

    private void SetBtmBtns(bool bOKVisible)
    {
        GameObject goCanvas = GameObject.Find("/Canvas/GameBottom");
        goCanvas.transform.Find("ButtonOK").gameObject.SetActive(bOKVisible);
        // Cancel is always hidden during the tutorial; only OK varies.
        goCanvas.transform.Find("ButtonCancel").gameObject.SetActive(false);
    }

    void StartTutorial()
    {
        SysInfo.SetScreenOrientation(ScreenOrientation.Portrait);
        GameObject goTitle = GameObject.Find("Canvas/GameTop/ImageBg/Title");
        goTitle.GetComponent<Text>().text = "新手教学";

        GameObject goTilesRoot = GameObject.Find("/TileRoot");
        if (goTilesRoot != null)
        {
            this.tilesMgr = goTilesRoot.GetComponent<CCS_TilesMgr>();
            tilesMgr.GameStart();
        }
        this.GoStep();
    }

    public void ShowAskGuide()
    {
        gameObject.SetActive(true);
        goAsk.SetActive(true);
    }

    // 根据步骤安排显示直接及数据设置
    void GoStep()
    {
        // There is one flag per stepProcess child, all off except those the current step turns on.
        // The cases use children up to index 14, so stepProcess needs at least 15 children.
        int nCount = this.stepProcess.transform.childCount;
        bool[] boolAry = new bool[nCount];
        for (int i = 0; i < boolAry.Length; i++)
        {
            boolAry[i] = false;
        }

        // 更新旗子所在格子位置
        CCS_BackTileController backController = this.tilesMgr.GetBackTile(0, 1);
        // At step 3, children 4, 5, 6 and 8, which are shown in steps 3, 4 and 6, are moved onto
        // the screen position of the back tile at (0, 1), each with its own offset.
        if (backController != null && this.step == 3)
        {
            tilePos = mainCamera.WorldToScreenPoint(backController.transform.position);
            Debug.LogFormat("{0}, {1}, {2}", tilePos.x, tilePos.y, tilePos.z);

            this.stepProcess.transform.GetChild(4).position = tilePos;
            this.stepProcess.transform.GetChild(4).localPosition += new Vector3(-220f, 0f, 0f);
            this.stepProcess.transform.GetChild(5).position = tilePos;
            this.stepProcess.transform.GetChild(5).localPosition += new Vector3(0f, 180f, 0f);
            this.stepProcess.transform.GetChild(6).position = tilePos;
            this.stepProcess.transform.GetChild(6).localPosition += new Vector3(-230f, 0f, 0f);
            this.stepProcess.transform.GetChild(8).position = tilePos;
            this.stepProcess.transform.GetChild(8).localPosition += new Vector3(0f, 210f, 0f);
        }

        // Child 0 stays on in steps 0 to 2 and 8 to 12.
        switch (this.step)
        {
            case 0:
                boolAry[0] = true;
                boolAry[1] = true;
                break;
            case 1:
                boolAry[0] = true;
                boolAry[2] = true;
                break;
            case 2:
                boolAry[0] = true;
                boolAry[3] = true;
                break;
            case 3:
                boolAry[4] = true;
                boolAry[5] = true;
                break;
            case 4:
                boolAry[6] = true;
                break;
            case 5:
                boolAry[7] = true;
                SetBtmBtns(true);
                break;
            case 6:
                boolAry[8] = true;
                SetBtmBtns(false);
                break;
            case 7:
                boolAry[9] = true;
                SetBtmBtns(true);
                break;
            case 8:
                boolAry[0] = true;
                boolAry[10] = true;
                SetBtmBtns(false);
                break;
            case 9:
                boolAry[0] = true;
                boolAry[11] = true;
                break;
            case 10:
                boolAry[0] = true;
                boolAry[12] = true;
                break;
            case 11:
                boolAry[0] = true;
                boolAry[13] = true;
                break;
            case 12:
                boolAry[0] = true;
                boolAry[14] = true;
                break;
            case 13:
                this.OnClick_Jump();
                break;
        }

        // Incrementing after the switch makes step the next index; for example, after case 5 runs,
        // step is 6.
        this.step++;
        for (int i = 0; i < stepProcess.transform.childCount; i++)
        {
            stepProcess.transform.GetChild(i).gameObject.SetActive(boolAry[i]);
        }
    }

    public bool GoNextStep(int targetStep)
    {
        // Requests for any other step are ignored and return false, so a repeated OK click cannot
        // skip ahead.
        if (this.step == targetStep)
        {
            this.GoStep();
            return true;
        }
        return false;
    }

    public bool GetBtmBtnVisible()
    {
        // True right after cases 5 and 7 have run, the two steps that show the OK button.
        return (this.step == 6 || this.step == 8);
    }
}
