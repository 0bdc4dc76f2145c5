/*
 * Phone-number registration screen built on VerificationCodeDlg. OnClick_Register checks the form
 * locally, then submits the phone number with the typed code. The base class then calls
 * CommitCodeSeccuess, and only at that point does Register read the form again and send the
 * registration request. The screen that opened this one is hidden on creation and shown again on
 * return.
 */
using UnityEngine;
using UnityEngine.UI;

public class RegisterDlg : VerificationCodeDlg
{
    /// <summary>
    /// transCall is assigned before parenting and hidden afterwards, so it must not be null.
    /// </summary>
    public static void CreatRegistDlg(Transform transCall, Transform transParent, GameObject prefab)
    {
        GameObject obj = Instantiate(prefab);
        obj.name = "Register";
        obj.GetComponent<RegisterDlg>().transCall = transCall;
        obj.transform.SetParent(transParent, false);

        transCall.gameObject.SetActive(false);
    }

    void Start()
    {
        FitiPhoneX();
    }

    /// <summary>
    /// On iPhone X the navigation bar is resized to a height of 158.
    /// </summary>
    void FitiPhoneX()
    {
        if (CommonFunc.IsiPhoneX())
        {
            Transform transTop = transform.Find("NavigationBar");
            transTop.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 158);
        }
    }

    public void SendCode()
    {
        GetVerificationCode(CodeType.SendCode);
    }

    /// <summary>
    /// Fields are read again when the code is confirmed, so what is sent is the form's content at
    /// that moment.
    /// </summary>
    void Register()
    {
        string phoneNum = transform.Find("NavigationBar/InputField/InputFieldMobileNum").GetComponent<InputField>().text;
        string nickname = transform.Find("NavigationBar/InputField/InputFieldNickname").GetComponent<InputField>().text;
        string password = transform.Find("NavigationBar/InputField/InputFieldPwd").GetComponent<InputField>().text;
        string invitationCode = transform.Find("NavigationBar/InputField/InputFieldInvitationCode").GetComponent<InputField>().text;
        WebManager.Instance().registType = "1";
        WebSendMessage.Instance().SendRegisterService(phoneNum, password, nickname, 1, 0, invitationCode);
    }

    public void OnClick_Return()
    {
        if (transCall)
        {
            transCall.gameObject.SetActive(true);
        }
        Destroy(gameObject);
    }

    public void OnClick_Register()
    {
        // Checks run in order and stop at the first failure: a code must have been requested, it
        // must have at least four characters, both passwords must be non-empty and equal, the
        // phone number must be exactly 11 characters, and the nickname must be non-empty. For
        // example, a 3-character code is rejected before the passwords are read.
        if (!bRecvedVerificationCode)
        {
            CommonFunc.ShowMessage("请先获取验证码");
            return;
        }
        string vertifyCode = transform.Find("NavigationBar/InputField/VerificationCode").GetComponent<InputField>().text;
        if (vertifyCode.Length < 4)
        {
            CommonFunc.ShowMessage("验证码长度不能少于4");
            return;
        }
        string pwd = transform.Find("NavigationBar/InputField/InputFieldPwd").GetComponent<InputField>().text;
        string pwdAg = transform.Find("NavigationBar/InputField/InputFieldPwdAg").GetComponent<InputField>().text;

        if (pwd == string.Empty || pwdAg == string.Empty)
        {
            CommonFunc.ShowMessage("密码不能为空");
            return;
        }
        if (pwd != pwdAg)
        {
            CommonFunc.ShowMessage("密码不一致");
            return;
        }
        string phoneNum = transform.Find("NavigationBar/InputField/InputFieldMobileNum").GetComponent<InputField>().text;
        if (phoneNum.Length != 11)
        {
            CommonFunc.ShowMessage("手机号码长度不能少于11");
            return;
        }
        string nickname = transform.Find("NavigationBar/InputField/InputFieldNickname").GetComponent<InputField>().text;
        if (nickname.Length == 0)
        {
            CommonFunc.ShowMessage("昵称不可为空");
            return;
        }
        // codeType is set before the code is submitted for checking.
        WebManager.Instance().codeType = CodeType.SendCode;
        CommitGetVerificationCode(phoneNum, vertifyCode);
    }

    /// <summary>
    /// Saves the phone number and password to PlayerPrefs with login type "1", but only when both
    /// are non-empty; otherwise nothing is written.
    /// </summary>
    public void FillAccountAndPwd()
    {
        string phoneNum = transform.Find("NavigationBar/InputField/InputFieldMobileNum").GetComponent<InputField>().text;
        string pwd = transform.Find("NavigationBar/InputField/InputFieldPwd").GetComponent<InputField>().text;
        if (!string.IsNullOrEmpty(phoneNum) && !string.IsNullOrEmpty(pwd))
        {
            PlayerPrefs.SetString("account", phoneNum);
            PlayerPrefs.SetString("password", pwd);
            PlayerPrefs.SetString("logintype", "1");
        }
    }

    /// <summary>
    /// Clears the nickname and both password fields; the phone number and code fields keep their
    /// text.
    /// </summary>
    public override void TODOOnDisable()
    {
        transform.Find("NavigationBar/InputField/InputFieldNickname").GetComponent<InputField>().text = string.Empty;
        transform.Find("NavigationBar/InputField/InputFieldPwd").GetComponent<InputField>().text = string.Empty;
        transform.Find("NavigationBar/InputField/InputFieldPwdAg").GetComponent<InputField>().text = string.Empty;
    }

    public override void CommitCodeSeccuess()
    {
        Register();
    }
}
