/*
 * Shows the VIP packages and starts payment for one of them. Start requests the package list, and
 * UpdateVIPList rebuilds one item per package. Clicking an item opens a tip whose two pay buttons
 * send an order request and record the chosen way in payType. When the order succeeds,
 * CreateVIPPayOrderServiceSuccess uses payType to call either Pay.aliPay or Pay.wxPay, and both
 * result callbacks show a message for each known result, refresh user info on success and destroy
 * the tip.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using XLPay;

public class SupportDlg : MonoBehaviour 
{
    [Space(10)]
    [SerializeField]
    private GameObject itemPrefab;

    [SerializeField]
    private GameObject ImageTip;

    [Space(10)]
    [SerializeField]
    private Transform Content;

    /// <summary>
    /// 1 for the aliPay button and 2 for the wxPay button. It is read when the order response
    /// arrives, so the last button pressed decides which payment call runs.
    /// </summary>
    private int payType;

	// Use this for initialization
	void Start () 
	{
        WebSendMessage.Instance().SendGetVIPInfoService();
	}
	
	public void OnClick_Return()
    {
        GameObject pkGameObj = GameObject.Find("/Canvas/UIRoot/MainPanel/UpPanel");
        if (pkGameObj != null)
        {
            Transform pkTransform = pkGameObj.transform.Find("PK");
            if (pkTransform != null)
            {
                pkTransform.gameObject.SetActive(true);
                // The dialog is only hidden, not destroyed, and only when UpPanel/PK is found.
                base.gameObject.SetActive(false);
            }
        }
    }

    public void UpdateVIPList(List<VIPInfoData> vipInfoDataList)
    {
        //清空列表
        if (Content.childCount != 0)
        {
            while (Content.childCount > 0)
            {
                // DestroyImmediate is needed because Destroy waits until the end of the frame, so
                // childCount would never drop and the loop would not end.
                DestroyImmediate(Content.GetChild(0).gameObject);
            }
        }

        foreach (VIPInfoData item in vipInfoDataList)
        {
            GameObject obj = Instantiate(itemPrefab, Content);
            obj.SetActive(true);
            obj.name = string.Format("Item{0}", item.id);
            obj.transform.Find("Textvipdays").GetComponent<Text>().text = item.title;
            obj.transform.Find("Button/Text").GetComponent<Text>().text = string.Format("¥{0}元", item.costMoney);
            GetComponent<AsyncImageDownload>().SetAsyncImage(item.iconUrl, obj.transform.Find("ImageIcon").GetComponent<Image>());
            //AddListener
            obj.transform.Find("ImageBg").GetComponent<Button>().onClick.AddListener(() =>
            {
                GameObject tip = Instantiate(ImageTip, transform);
                tip.gameObject.SetActive(true);

                // The item's sibling index is its position in vipInfoDataList. This holds because
                // Content is emptied first and the items are then added in list order.
                VIPInfoData payData = vipInfoDataList[obj.transform.GetSiblingIndex()];

                Transform btnZhifubao = tip.transform.Find("ImageTip/ButtonZhifubao");
                Transform btnWechat = tip.transform.Find("ImageTip/ButtonWechat");
                Transform btnClose = tip.transform.Find("ImageTip/ButtonClose");

                // Each tip gets its own listeners, and payData is captured per tip, so both
                // buttons order the package that was clicked.
                btnZhifubao.GetComponent<Button>().onClick.AddListener(
                                () =>
                                {
                                    WebSendMessage.Instance().SendCreateVipPayOrderService(1, payData.id, payData.costMoney);
                                    payType = 1;
                                });
                btnWechat.GetComponent<Button>().onClick.AddListener(
                                () =>
                                {
                                    WebSendMessage.Instance().SendCreateVipPayOrderService(2, payData.id, payData.costMoney);
                                    payType = 2;
                                });
                btnClose.GetComponent<Button>().onClick.AddListener(
                                () =>
                                {
                                    Destroy(tip);
                                });
            });
        }
    }

    internal void CreateVIPPayOrderServiceSuccess(string strData)
    {
        if (payType == 1)
        {
            // Any payType other than 1, including the initial 0, takes the wxPay branch.
            Pay.aliPay("YOUR_ALIPAY_APP_ID", strData, XLAliPayCallback);
        }
        else
        {
            Pay.wxPay("YOUR_WECHAT_APP_ID", strData, XLWxPayCallback);
        }
    }

    private void XLWxPayCallback(Pay.PayResult result, int errorCode)
    {
        switch (result)
        {
            case Pay.PayResult.Success:
                CommonFunc.ShowMessage("支付成功");
                WebSendMessage.Instance().SendQueryUserInfoService(NetManager.Instance().userData.userid);
                break;
            case Pay.PayResult.Cancel:
                CommonFunc.ShowMessage("用户取消支付");
                break;
            case Pay.PayResult.Dealing:
                CommonFunc.ShowMessage("订单正在等待支付结果确认，请稍后查看");
                break;
            case Pay.PayResult.Error:
                CommonFunc.ShowMessage("支付失败，请重试");
                break;
            default:
                break;
        }
        // Finds the tip by the name Instantiate gives to a copy of an object named ImageTipPrefab.
        Destroy(transform.Find("ImageTipPrefab(Clone)").gameObject);
    }

    private void XLAliPayCallback(Pay.PayResult result, int errorCode)
    {
        switch (result)
        {
            case Pay.PayResult.Success:
                CommonFunc.ShowMessage("支付成功");
                WebSendMessage.Instance().SendQueryUserInfoService(NetManager.Instance().userData.userid);
                break;
            case Pay.PayResult.Cancel:
                CommonFunc.ShowMessage("用户取消支付");
                break;
            case Pay.PayResult.Dealing:
                CommonFunc.ShowMessage("订单正在等待支付结果确认，请稍后查看");
                break;
            case Pay.PayResult.Error:
                CommonFunc.ShowMessage("支付失败，请重试");
                break;
            default:
                break;
        }

        // Same handling as the wxPay callback: success refreshes the user's info through
        // SendQueryUserInfoService, and the other results only show a message.
        Destroy(transform.Find("ImageTipPrefab(Clone)").gameObject);
    }
}
