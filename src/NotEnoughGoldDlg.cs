/*
 * Panel that tells the player how much gold the room needs and offers a recharge, an ad, or a free
 * gold claim. Each button hides the panel before sending its request.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

//提交开局请求的时候会检查金币是否满足开局，不满足则需要设置金币条件面板
public class NotEnoughGoldDlg : MonoBehaviour
{
    [SerializeField]
    private Text textNeed;
    [SerializeField]
    private Text textGetFree;
    [SerializeField]
    private Button btnGetFree;

    void OnEnable()
    {
        // Asks for the ad count each time the panel is shown.
        WebSendMessage.Instance().SendAdGetCount();
    }

    void Start()
    {
        RefreshFreeGet();
    }

    #region OnClickCallback
    public void OnClick_Close()
    {
        gameObject.SetActive(false);
    }

    public void OnClick_Recharge()
    {
        gameObject.SetActive(false);
        CommonFunc.ShowExchangeDiamondDlg();
    }

    public void OnClick_PlayAd()
    {
        gameObject.SetActive(false);
        WebSendMessage.Instance().SendAdCanGetGold();
    }

    public void OnClick_GetFree()
    {
        gameObject.SetActive(false);
        WebSendMessage.Instance().SendGetFreeGold();
    }
    #endregion

    /// <summary>
    /// Shows the panel and fills in the required gold; for example, 500 gives a line with 500 in
    /// blue.
    /// </summary>
    public void Refresh(int nNeedGold)
    {
        gameObject.SetActive(true);
        textNeed.text = string.Format("此房间需要拥有<color=#0098d7ff>{0}</color>金币才能游戏", nNeedGold);
        RefreshFreeGet();
    }

    /// <summary>
    /// With a free count of 3 the label reads (3)免费领取 and the button works. At zero or below, the
    /// label is cleared and the button disabled.
    /// </summary>
    public void RefreshFreeGet()
    {
        int nFreeGet = NetManager.Instance().userData.adFreeGoldcount;
        if(nFreeGet > 0)
        {
            textGetFree.text = string.Format("({0})免费领取", nFreeGet);
        }
        else
        {
            textGetFree.text = string.Empty;
        }
        btnGetFree.interactable = nFreeGet > 0;
    }
}
