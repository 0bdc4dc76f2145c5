/*
 * Fills and drives the end-of-game dialog. RefreshScore hides the waiting panel and, depending on
 * the room's team mode, either clones one score row per player from the inactive template
 * playerScore0 or fills fixed team slots and two team totals. Both paths then set the award texts,
 * work out bWin from the player's nickname, play the result sound and set up the ad buttons. The
 * score lists are parallel and indexed by player. OnClick_Return removes the cloned rows before
 * leaving by run mode, and MoveInsideAnim slides the dialog in from the right.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CCS_GameEndDlg : MonoBehaviour
{
    [SerializeField]
    private GameObject playerScore0;
    [SerializeField]
    private Text[] textAwards;

    [SerializeField]
    private GameObject teamRoot;
    [SerializeField]
    private Text textBlueScore;
    [SerializeField]
    private Text textRedScore;
    [SerializeField]
    private Transform[] teamPlayerScore;

    [SerializeField]
    private GameObject playAdWinBtn;
    [SerializeField]
    private GameObject playAdLoseBtn;

    /// <summary>
    /// True when the local nickname is in the winner list; the sound, the ad buttons and the ad
    /// click handlers read it.
    /// </summary>
    private bool bWin = false;

    public void OnClick_Return()
    {
        // Rows are cleared first in every mode, so a later RefreshScore starts from an empty list.
        ResetGameEnd();
        if (CCS_Data.runMode == RunMode.Single)
        {
            ResetData();
            SceneManager.LoadScene("Hall");
        }
        else if (CCS_Data.runMode == RunMode.Watch)
        {
            GameObject goReplay = GameObject.Find("/Canvas/Replay");
            if(goReplay != null)
            {
                CommonFunc.ReturnSceneFromReplay();
            }
            else
            {
                NetManager.Instance().RequestLeaveRoom();
                SceneManager.LoadScene("Hall");
            }
        }
        else
        {
            FinishGame();
        }

    }

    public void OnClick_Share()
    {
        GlobalListener glb = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
        glb.ShareSDK_ShareScore();
    }

    public void OnClick_PlayAdWin()
    {
        CommonFunc.PlayAdsInGame(bWin, this.playAdWinBtn);
    }

    public void OnClick_PlayAdLose()
    {
        CommonFunc.PlayAdsInGame(bWin, this.playAdLoseBtn);
    }

    // 显示分数
    public void RefreshScore(List<string> winnerNameList, List<string> nameList, List<string> strUrlList, List<int> scoreList, List<int> awards)
    {
        GameObject goCanvas = GameObject.Find("/Canvas");
        if (goCanvas != null)
        {
            Transform transWaitDlg = goCanvas.transform.Find("WaitingForOthers");
            if (transWaitDlg != null)
            {
                transWaitDlg.gameObject.SetActive(false);
            }
        }

        // Any nonzero teamMode counts as team play, and teamRoot is shown only then.
        bool bTeamMode = (NetManager.Instance().userData.curRoomData.teamMode != 0);
        teamRoot.SetActive(bTeamMode);
        if (bTeamMode)
        {
            RefreshScoreTeam(winnerNameList, nameList, strUrlList, scoreList, awards);
        }
        else
        {
            this.RefreshScoreNormal(winnerNameList, nameList, strUrlList, scoreList, awards);
        }
    }


    public void RefreshScoreNormal(List<string> winnerNameList, List<string> nameList, List<string> strUrlList, List<int> scoreList, List<int> awards)
    {
        // Rows are created in list order, and each score is compared only with the one before it,
        // so tied players get the same rank only when they sit next to each other.
        int nCount = nameList.Count;
        int nRank = 0;
        for (int i = 0; i < nCount; i++)
        {
            int nScore = scoreList[i];
            string strName = nameList[i];
            string strUrl = strUrlList[i];
            // Each row is a copy of playerScore0 under the same parent, named playerScore1,
            // playerScore2 and so on.
            GameObject goScoreItem = GameObject.Instantiate<GameObject>(this.playerScore0, this.playerScore0.transform.position, this.playerScore0.transform.rotation, this.playerScore0.transform.parent);
            goScoreItem.name = string.Format("playerScore{0}", i + 1);
            goScoreItem.SetActive(true);

            Transform transScoreItem = goScoreItem.transform;
            RefreshOneScore(transScoreItem, strName, nScore, strUrl);

            bool bWinner = winnerNameList.Contains(nameList[i]);
            // Winners show the cup image and others the rank image. The rank number is written
            // only if that image has a child text.
            Transform transRank = transScoreItem.Find(bWinner ? "ImageCup" : "ImageRank");
            transRank.gameObject.SetActive(true);
            if(transRank.childCount > 0)
            {
                // Ranking example with scores 30, 30, 20: the first row shows 1, the second ties
                // and repeats 1, and the third differs and shows its position 3, so nRank becomes
                // 3.
                if(i > 0)
                {
                    if(scoreList[i] == scoreList[i-1])
                    {
                        transRank.GetChild(0).GetComponent<Text>().text = nRank.ToString();
                    }
                    else
                    {
                        transRank.GetChild(0).GetComponent<Text>().text = (i+1).ToString();
                        nRank = i + 1;
                    }
                }
                else
                {
                    transRank.GetChild(0).GetComponent<Text>().text = (1).ToString();
                    nRank = 1;
                }
            }
            else
            {
                nRank = 1;
            }
            
        }
        // force Refresh
        playerScore0.transform.parent.GetComponent<ContentSizeFitter>().SetLayoutVertical();

        // Awards
        RefreshAwards(awards);

        // 是否胜利
        bWin = winnerNameList.Contains(NetManager.Instance().userData.nickname);
        this.PlayGameEndSound();
        this.RefreshPlayAdBtn();
    }

    void RefreshScoreTeam(List<string> winnerNameList, List<string> nameList, List<string> strUrlList, List<int> scoreList, List<int> awards)
    {
        int nCount = nameList.Count;
        int nRank = 0;
        int nScoreSum = 0;
        for (int i = 0; i < nCount; i++)
        {
            // Any player beyond the number of team slots ends the method here.
            if(i >= teamPlayerScore.Length)
            {
                return;
            }
            int nScore = scoreList[i];
            string strName = nameList[i];
            string strUrl = strUrlList[i];
            Transform transScoreItem = teamPlayerScore[i];

            RefreshOneScore(transScoreItem, strName, nScore, strUrl);
            nScoreSum += nScore;
            // Slots 0 and 1 sum into the blue total and slots 2 and 3 into the red total, so
            // scores 10, 20, 5, 7 give blue 30 and red 12. The sum resets after the blue total is
            // written.
            if (i == 1)
            {
                textBlueScore.text = nScoreSum.ToString();
                nScoreSum = 0;
            }
            else if (i == 3)
            {
                textRedScore.text = nScoreSum.ToString();
            }

            bool bWinner = winnerNameList.Contains(nameList[i]);
            Transform transRank = transScoreItem.Find(bWinner ? "ImageCup" : "ImageRank");
            transRank.gameObject.SetActive(true);
            if(transRank.childCount > 0)
            {
                if(i > 0)
                {
                    if(scoreList[i] == scoreList[i-1])
                    {
                        transRank.GetChild(0).GetComponent<Text>().text = nRank.ToString();
                    }
                    else
                    {
                        transRank.GetChild(0).GetComponent<Text>().text = (i+1).ToString();
                        nRank = i + 1;
                    }
                }
                else
                {
                    transRank.GetChild(0).GetComponent<Text>().text = (1).ToString();
                    nRank = 1;
                }
            }
            else
            {
                nRank = 1;
            }
        }

        // Awards
        RefreshAwards(awards);

        // 是否胜利
        bWin = winnerNameList.Contains(NetManager.Instance().userData.nickname);
        this.PlayGameEndSound();
        this.RefreshPlayAdBtn();
    }

    void RefreshOneScore(Transform playerScoreI, string strName, int score, string url)
    {
        // The frame marks the local player's row, matched by nickname.
        if(strName.Equals(NetManager.Instance().userData.nickname))
        {
            playerScoreI.Find("ImageFrame").gameObject.SetActive(true);
        }
        Text text = playerScoreI.Find("TextName").GetComponent<Text>();
        text.text = strName;
        text = playerScoreI.Find("TextScore").GetComponent<Text>();
        text.text = score.ToString();
        Image imageScoreHead = playerScoreI.Find("ImageScoreHead").GetComponent<Image>();
        // The row's AsyncImageDownload component loads the head image from url.
        playerScoreI.GetComponent<AsyncImageDownload>().SetAsyncImage(url, imageScoreHead);
    }

    // 显示奖章
    void RefreshAwards(List<int> awards)
    {
        // A null list leaves the award texts unchanged. Each award text takes the value at the
        // same index, and non-negative values get a plus sign: 5 shows "+5", 0 shows "+0" and -3
        // shows "-3".
        if (awards != null)
        {
            int i = 0;
            foreach (var t in textAwards)
            {
                if (awards[i] >= 0)
                {
                    t.text = string.Format("+{0}", awards[i]);
                }
                else
                {
                    t.text = awards[i].ToString();
                }
                i++;
            }
        }
    }

    void PlayGameEndSound()
    {
        // Only online and single play have a result sound.
        if (CCS_Data.runMode != RunMode.Online &&
            CCS_Data.runMode != RunMode.Single)
        {
            return;
        }
        if (bWin)
        {
            CCS_AudioManager.Instance().PlayExfSound(AudioType.game_win);
        }
        else
        {
            CCS_AudioManager.Instance().PlayExfSound(AudioType.game_lose);
        }
    }

    // 观战无此按钮
    void RefreshPlayAdBtn()
    {
        // Single play disables both ad buttons without changing their visibility. Online play
        // shows only the button that matches the result, enabled when CouldPlayAdInGame allows it.
        // Other modes leave the buttons as they are.
        if(CCS_Data.runMode == RunMode.Single)
        {
            this.playAdWinBtn.GetComponent<Button>().interactable = false;
            this.playAdLoseBtn.GetComponent<Button>().interactable = false;
        }
        else if(CCS_Data.runMode == RunMode.Online)
        {
            this.playAdWinBtn.SetActive(this.bWin);
            this.playAdLoseBtn.SetActive(!this.bWin);
            if(this.bWin)
            {
                this.playAdWinBtn.GetComponent<Button>().interactable = CommonFunc.CouldPlayAdInGame(this.bWin);
            }
            if(!this.bWin)
            {
                this.playAdLoseBtn.GetComponent<Button>().interactable = CommonFunc.CouldPlayAdInGame(this.bWin);
            }
            
        }
    }

    void ResetGameEnd()
    {
        Transform transContent = this.playerScore0.transform.parent;
        // Every active child of the template's parent is destroyed; playerScore0 survives only
        // because it stays inactive.
        foreach(Transform trans in transContent)
        {
            if(trans.gameObject.activeSelf)
            {
                Destroy(trans.gameObject);
            }
        }
    }

    public void MoveInsideAnim()
    {
        // The dialog is placed at x 2000, waits 0.5 s, then moves to x 0 over 0.2 s with an
        // overshooting ease.
        this.transform.localPosition = new Vector3(2000f, this.transform.localPosition.y, this.transform.localPosition.z);
        DG.Tweening.Sequence seq = DG.Tweening.DOTween.Sequence();
        seq.AppendInterval(0.5f);
        seq.Append(this.transform.DOLocalMoveX(0f, 0.2f).SetEase(Ease.OutBack));
    }

    void FinishGame()
    {
        CommonFunc.FinishGame();
    }

    // 单机模式结束需重置数据
    internal void ResetData()
    {
        CCS_Data.Instance().ResetData();
    }
}
