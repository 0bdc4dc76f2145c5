using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The Duel tutorial: its pages are the children of Canvas/GameGuide, shown one after another.
/// A page moves on when the panel it points at reports the guided action done (OnStepFinish).
/// On the pages listed in buildCardSteps the guided action is building a card, on the others
/// discarding it (isBuildCard).
/// </summary>
public class Duel_Guide : MonoBehaviour
{
    private static Duel_Guide instance = null;

    public static Duel_Guide Instance()
    {
        if (instance == null)
        {
            instance = GameObject.Find("Canvas").transform.Find("GameGuide").GetComponent<Duel_Guide>();
        }
        return instance;
    }

    /// <summary>
    /// 引导中需要建造（而不是弃掉）卡牌的步骤
    /// </summary>
    public List<int> buildCardSteps = new List<int>();

    public bool isBuildCard;

    private int stepIndex = -1;

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void StartGuide()
    {
        Duel_Game.runMode = RunMode.Tutorial;
        gameObject.SetActive(true);
        stepIndex = -1;
        OnStepFinish();
    }

    /// <summary>
    /// 当前步骤完成，进入下一步
    /// </summary>
    public void OnStepFinish()
    {
        if (stepIndex >= 0 && stepIndex < transform.childCount)
        {
            transform.GetChild(stepIndex).gameObject.SetActive(false);
        }
        stepIndex++;
        if (stepIndex >= transform.childCount)
        {
            FinishGuide();
            return;
        }
        isBuildCard = buildCardSteps.Contains(stepIndex);
        transform.GetChild(stepIndex).gameObject.SetActive(true);
    }

    /// <summary>
    /// 引导结束，回到大厅
    /// </summary>
    private void FinishGuide()
    {
        gameObject.SetActive(false);
        Duel_AudioManager.Instance.StopAllSound();
        Duel_Game.runMode = RunMode.Online;
        NetManager.Instance().RequestLeaveRoom();
        SceneManager.LoadScene("Hall");
    }
}
