/*
 * Fills the charge dialog's item slots from the user's charge list and then runs a purchase.
 * Choosing a slot opens a tip prefab with two payment buttons. Pressing one destroys the tip and
 * sends a create-order request with that slot's id and cost. The order data that comes back
 * through CreatePayOrderServiceSuccess goes to the payment call picked by the stored payType.
 * selIndex and payType carry state between these steps, so OnClick_LoginTip must run before Pay,
 * and Pay before the order reply. A successful payment hides the dialog and sends a user-info
 * query.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class ChargeInfoDlg : MonoBehaviour
{
    /// <summary>
    /// Index into chargeInfoDataList of the slot last chosen in OnClick_LoginTip; Pay checks it
    /// against the list size before use.
    /// </summary>
    public int selIndex;
    /// <summary>
    /// Payment route from the last Pay call: 1 goes to aliPay in CreatePayOrderServiceSuccess, any
    /// other value goes to wxPay.
    /// </summary>
    int payType;
    [SerializeField] GameObject LoginImageTipPrefab;   //点击-弹出提示
    /// <summary>
    /// The open tip instance; each payment or close handler destroys it when present.
    /// </summary>
    GameObject goImgTip;

    
    /// <summary>
    /// Slots pair with list entries by position. With 5 children and 3 infos, slots 0-2 show data
    /// and the second loop hides 3-4. With more infos than children, the extra infos get no slot.
    /// </summary>
    public void ShowChargeInfo()
    {

        List<ChargeInfoData> infos = NetManager.Instance().userData.chargeInfoDataList;
        Transform chargeItems = this.transform.Find("Image/ChargeItems");
        for (int i = 0; i < chargeItems.childCount; i++)
        {
            if (i >= infos.Count)
            {
                break;
            }
            Transform item = chargeItems.GetChild(i);
            item.gameObject.SetActive(true);
            Text textDiamond = item.Find("TextDiamond").GetComponent<Text>();
            textDiamond.text = string.Format("{0}钻石", infos[i].diamondNum);
            Text textCost = item.Find("Button/Text").GetComponent<Text>();
            textCost.text = string.Format("¥{0}元", infos[i].costMoney);
        }
        // Starts at infos.Count, so when the list fills every child this loop body never runs.
        for (int i = infos.Count; i < chargeItems.childCount; i++)
        {
            Transform item = chargeItems.GetChild(i);
            item.gameObject.SetActive(false);
        }
    }
    void Pay(int paytype)
    {
        // Stops before indexing when the chosen slot lies past the current list, for example after
        // the list shrank.
        if (selIndex >= NetManager.Instance().userData.chargeInfoDataList.Count)
        {
            CommonFunc.ShowMessage("商品清单异常，请稍后再试", 0);
            return;
        }
        var chargeInfo = NetManager.Instance().userData.chargeInfoDataList[selIndex];
        // Stored so the later order reply knows which payment call to make.
        payType = paytype;
        WebSendMessage.Instance().SendCreatePayOrderService(paytype,chargeInfo.id, chargeInfo.costMoney);
    }
    /// <summary>
    /// The order data string is passed on unchanged to the payment call.
    /// </summary>
    public void CreatePayOrderServiceSuccess(string strData)
    {
        if(payType == 1)
        {
            XLPay.Pay.aliPay("YOUR_ALIPAY_APP_ID", strData, XLAliPayCallback);
        }
        else
        {
            XLPay.Pay.wxPay("YOUR_WECHAT_APP_ID", strData, XLWxPayCallback);
        }
    }
    /// <summary>
    /// Only Success hides the dialog and requests fresh user info; the other results show a message
    /// and leave the dialog open.
    /// </summary>
    private void XLAliPayCallback(XLPay.Pay.PayResult result, int errorCode)
    {
        switch (result)
        {
            case XLPay.Pay.PayResult.Success:
                CommonFunc.ShowMessage("支付成功", 0);
                this.transform.gameObject.SetActive(false);
                //发送请求获取个人信息
                WebSendMessage.Instance().SendQueryUserInfoService(NetManager.Instance().userData.userid);
                break;
            case XLPay.Pay.PayResult.Cancel:
                CommonFunc.ShowMessage("用户取消支付", 0);
                break;
            case XLPay.Pay.PayResult.Dealing:
                CommonFunc.ShowMessage("订单正在等待支付结果确认，请稍后查看", 0);
                break;
            case XLPay.Pay.PayResult.Error:
                CommonFunc.ShowMessage("支付失败，请重试", 0);
                break;

        }
    }
    /// <summary>
    /// Handles results the same way as XLAliPayCallback.
    /// </summary>
    private void XLWxPayCallback(XLPay.Pay.PayResult result, int errorCode)
    {
        switch (result)
        {
            case XLPay.Pay.PayResult.Success:
                CommonFunc.ShowMessage("支付成功", 0);
                this.transform.gameObject.SetActive(false);
                //发送请求获取个人信息
                WebSendMessage.Instance().SendQueryUserInfoService(NetManager.Instance().userData.userid);
                break;
            case XLPay.Pay.PayResult.Cancel:
                CommonFunc.ShowMessage("用户取消支付", 0);
                break;
            case XLPay.Pay.PayResult.Dealing:
                CommonFunc.ShowMessage("订单正在等待支付结果确认，请稍后查看", 0);
                break;
            case XLPay.Pay.PayResult.Error:
                CommonFunc.ShowMessage("支付失败，请重试", 0);
                break;

        }
    }
    public void CreatePayOrderServiceFailure()
    {

        CommonFunc.ShowMessage("获取订单信息失败", 0);
    }
    public void OnClick_LoginClose()
    {
        Destroy(gameObject);
    }



    /// <summary>
    /// nIndex is used as a charge-list index. If the parent at CommonFunc.GetChargeDlgParentPath is
    /// absent, selIndex is still updated but no tip appears.
    /// </summary>
    public void OnClick_LoginTip(int nIndex)
    {
        selIndex = nIndex;
        string prePath = CommonFunc.GetChargeDlgParentPath();
        GameObject goLogin = GameObject.Find(prePath);
        if (goLogin == null)
        {
            return;
        }

        goImgTip = Instantiate(LoginImageTipPrefab);
        goImgTip.name = "ImageTip";



        // Listeners are wired at runtime, so the prefab needs children named ButtonZhifubao,
        // ButtonWechat and ButtonClose with Button components.
        Button btnZhifubao = goImgTip.transform.Find("ButtonZhifubao").GetComponent<Button>();
        Button btnWechat = goImgTip.transform.Find("ButtonWechat").GetComponent<Button>();
        Button btnClose = goImgTip.transform.Find("ButtonClose").GetComponent<Button>();


        btnZhifubao.onClick.AddListener(OnClick_LoginZhifubao);
        btnWechat.onClick.AddListener(OnClick_LoginWechat);
        btnClose.onClick.AddListener(OnClick_LoginCloseTip);

        // false keeps the prefab's local position, rotation and scale relative to the new parent
        // instead of its world placement.
        goImgTip.transform.SetParent(goLogin.transform, false);

    }
    public void OnClick_LoginZhifubao()
    {
        if (goImgTip != null)
        {
            Destroy(goImgTip);
        }
        // 1 selects the aliPay route.
        Pay(1);
    }
    public void OnClick_LoginWechat()
    {
        if (goImgTip != null)
        {
            Destroy(goImgTip);
        }
        // 2 selects the wxPay route.
        Pay(2);
    }
        
    public void OnClick_LoginCloseTip()
    {
        if (goImgTip != null)
        {
            Destroy(goImgTip);
        }
    }

}
