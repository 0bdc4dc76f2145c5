/*
 * Binds a phone number to the account. OnClick_Confirm checks that a code was requested, that the
 * code has at least 4 characters and that the number has exactly 11. It then submits the number
 * and code for checking. RespondRequest handles the bind reply: it stores the number kept in
 * strBindNum and, unless the saved login type is "1", opens the password dialog before the window
 * is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// Binds a phone number to the account: the code is checked with the server first; the bind
/// request is sent only when CommitCodeSeccuess is called.
/// </summary>
public class BindMobileDlg : VerificationCodeDlg
{
    /// <summary>
    /// The number is read when the bind is sent, so later edits to the field do not change what is
    /// stored.
    /// </summary>
    private string strBindNum;

    public void OnClick_Close()
    {
        GameObject.Destroy(this.gameObject);
    }

    public void SendCode()
    {
        GetVerificationCode(CodeType.SendBindPhone);
    }

    public void OnClick_Confirm()
    {
        if (!bRecvedVerificationCode)
        {
            CommonFunc.ShowMessage("请先获取验证码", 0, null);
            return;
        }

        string strCode = codeInput.text;
        if (strCode.Length < 4)
        {
            CommonFunc.ShowMessage("验证码长度不能少于4", 0, null);
            return;
        }

        string Mobilenum = phoneNumber.text;
        if (Mobilenum.Length != 11)
        {
            CommonFunc.ShowMessage("手机号码长度不能少于11", 0, null);
            return;
        }
        // 校验结果按绑定手机处理
        WebManager.Instance().codeType = CodeType.SendBindPhone;
        //递交验证码
        CommitGetVerificationCode(Mobilenum, strCode);
    }

    public override void CommitCodeSeccuess()
    {
        strBindNum = phoneNumber.text;
        WebSendMessage.Instance().SendBindPhonenumService(strBindNum, codeInput.text);
    }

    /// <summary>
    /// 绑定成功的回应：记下手机号并关闭；第三方登录的账号接着设置登录密码
    /// </summary>
    public void RespondRequest(JsonData jsonData)
    {
        NetManager.Instance().userData.phonenum = strBindNum;
        if (PlayerPrefs.GetString("logintype", string.Empty) != "1")
        {
            UIRootManager.Instance.CreatBindPwd();
        }
        GameObject.Destroy(this.gameObject);
    }

    public override void TODOOnDisable()
    {
    }
}
