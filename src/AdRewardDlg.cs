/*
 * Shows the result of a reward ad. SetPlayAdBtn stores the reward kind, the button that started
 * the ad and a current standing value. Refresh later shows only the panel for that kind, fills in
 * the amount and disables that button. Closing the dialog asks the server for fresh user info
 * before hiding it.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdRewardDlg : MonoBehaviour
{
    public enum RewardType
    {
        eDiamond,
        eStanding,
        eGold,
    }

    [SerializeField] GameObject goPower = null;
    [SerializeField] GameObject goDiamond = null;
    [SerializeField] GameObject goGold = null;

    [SerializeField] Text power = null;
    [SerializeField] Text powerOff = null;
    [SerializeField] Text diamond = null;
    [SerializeField] Text gold = null;

    /// <summary>
    /// Button handed in by SetPlayAdBtn; when it is null, Refresh has no button to disable.
    /// </summary>
    GameObject playAdBtn;
    int nCurStanding;
    RewardType rewardType;

    public void OnClick_Close()
    {
        WebSendMessage.Instance().SendQueryUserInfoService(NetManager.Instance().userData.userid);
        this.gameObject.SetActive(false);
    }

    public void SetPlayAdBtn(GameObject btn, RewardType nType, int nValue)
    {
        rewardType = nType;
        playAdBtn = btn;
        nCurStanding = nValue;
    }

    /// <summary>
    /// Call this after SetPlayAdBtn, because rewardType otherwise keeps its default of eDiamond.
    /// For eStanding, nValue is shown as a loss beside the stored standing: standing 120 and nValue
    /// 5 give the labels "120" and "-5".
    /// </summary>
    public void Refresh(int nValue)
    {
        goDiamond.SetActive(rewardType == RewardType.eDiamond);
        goPower.SetActive(rewardType == RewardType.eStanding);
        goGold.SetActive(rewardType == RewardType.eGold);

        switch (rewardType)
        {
            case RewardType.eDiamond:
                diamond.text = string.Format("钻石：+{0}", nValue);
                break;
            case RewardType.eStanding:
                power.text = string.Format("战力：{0}", nCurStanding);
                powerOff.text = string.Format("-{0}", nValue);
                break;

            case RewardType.eGold:
                gold.text = string.Format("金币：+{0}", nValue);
                break;
            default:
                break;

        }
          
        // Leaves the ad button that started this reward non-interactable; nothing in this class
        // turns it back on.
        if(playAdBtn != null) playAdBtn.GetComponent<Button>().interactable = false;

    }

    
}
