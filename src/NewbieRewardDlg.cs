/*
 * Shows the system gift amounts of gold and cards from the system config on start; claiming sends
 * the gift request and destroys the popup at once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NewbieRewardDlg : MonoBehaviour 
{
    [SerializeField] Text textGold;
    [SerializeField] Text textRoomCard;

    void Start () 
    {
        textGold.text = string.Format("金币：+{0}", NetManager.Instance().systemConfigData.gift_sys_gold_count);
        textRoomCard.text = string.Format("局卡：+{0}", NetManager.Instance().systemConfigData.gift_sys_gamecard_count);
	}
    
    public void OnClick_RewardGold()
    {
        WebSendMessage.Instance().SendGetSysGift();

        // 关闭新手奖励弹窗
        Destroy(gameObject);
    }
}
