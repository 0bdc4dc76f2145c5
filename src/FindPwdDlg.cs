using UnityEngine;
using System.Security.Cryptography;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class FindPwdDlg : VerificationCodeDlg
{
    public void OnClick_Close()
    {
        GameObject.Destroy(this.gameObject);
    }

    public void SendCode()
    {
        GetVerificationCode(CodeType.SendForgetCode);
    }

    public void OnClick_Confirm()
    {
        // bRecvedVerificationCode comes from the base class; confirming is refused until a code
        // has been requested.
        if(!bRecvedVerificationCode)
        {
            CommonFunc.ShowMessage("请先获取验证码", 0, null);
            return;
        }

        InputField inputField;
        inputField = transform.Find("ImageBG/InputField/VerificationCode").GetComponent<InputField>();
        string strCode = inputField.text;
        // Only a minimum length of 4 is checked here.
        if (strCode.Length < 4)
        {
            CommonFunc.ShowMessage("验证码长度不能少于4", 0, null);
            return;
        }

        InputField inputField1;

        inputField1 = transform.Find("ImageBG/InputField/InputFieldPwd").GetComponent<InputField>();
        string strPwd = inputField1.text;
        InputField inputField2;
        inputField2 = transform.Find("ImageBG/InputField/InputFieldPwdAg").GetComponent<InputField>();
        string strPwdAg = inputField2.text;
        if (strPwd == string.Empty || strPwdAg == string.Empty)
        {
            CommonFunc.ShowMessage("密码不能为空", 0, null);
            return;
        }

        if (strPwd != strPwdAg)
        {
            CommonFunc.ShowMessage("密码不一致", 0, null);
            return;
        }

        InputField inputField3;
        inputField3 = transform.Find("ImageBG/InputField/InputFieldMobileNum").GetComponent<InputField>();
        string Mobilenum = inputField3.text;
        // The number must be exactly 11 characters; shorter and longer input are both rejected.
        if (Mobilenum.Length != 11)
        {
            CommonFunc.ShowMessage("手机号码长度不能少于11", 0, null);
            return;
        }
        // The code type is set before committing, so the check is treated as a forgotten-password
        // code.
        WebManager.Instance().codeType = CodeType.SendForgetCode;
        //递交验证码
        CommitGetVerificationCode(Mobilenum, strCode);        
    }

    /// <summary>
    /// Reads the fields at call time, so it sends what they hold when the check succeeds; only the
    /// first password field is sent.
    /// </summary>
    void SendFindPwd()
    {
        InputField inputField3;
        inputField3 = transform.Find("ImageBG/InputField/InputFieldMobileNum").GetComponent<InputField>();
        string Mobilenum = inputField3.text;

        InputField inputField1;
        inputField1 = transform.Find("ImageBG/InputField/InputFieldPwd").GetComponent<InputField>();
        string strPwd = inputField1.text;

        InputField inputField;
        inputField = transform.Find("ImageBG/InputField/VerificationCode").GetComponent<InputField>();
        string strCode = inputField.text;
        WebSendMessage.Instance().SendForgetPwdService(Mobilenum, strPwd, strCode);
    }

    /// <summary>
    /// Clears only the two password fields, and only if they are found; the mobile number and code
    /// are kept.
    /// </summary>
    public override void TODOOnDisable()
    {
        //密码
        Transform InputFieldPwd = transform.Find("ImageBG/InputField/InputFieldPwd");
        if (InputFieldPwd)
        {
            InputField inputPwd = InputFieldPwd.GetComponent<InputField>();
            inputPwd.text = string.Empty;
        }
        Transform InputFieldPwdAg = transform.Find("ImageBG/InputField/InputFieldPwdAg");
        if (InputFieldPwdAg)
        {
            InputField inputPwdAg = InputFieldPwdAg.GetComponent<InputField>();
            inputPwdAg.text = string.Empty;
        }
    }

    public override void CommitCodeSeccuess()
    {
        SendFindPwd();
    }

    /// <summary>
    /// Instantiates a new dialog on every call, with no check for an existing "FindPwd" child.
    /// </summary>
    static internal void CreatFindPwd(Transform transParent, GameObject prefab)
    {
        GameObject obj = GameObject.Instantiate(prefab);
        obj.name = "FindPwd";
        obj.transform.SetParent(transParent, false);
    }
}
