using UnityEngine;
using UnityEngine.UI;
using LitJson;

public abstract class VerificationCodeDlg : MonoBehaviour
{
    [SerializeField]
    protected Button getCodeBtn;
    [SerializeField]
    protected Text countDownText;
    [SerializeField]
    protected InputField codeInput;
    [SerializeField]
    protected InputField phoneNumber;
    [SerializeField]
    protected Transform transCall;

    //获取验证码成功后才能校验验证码
    protected bool bRecvedVerificationCode = false;
    //检验验证码是否通过，通过则true
    protected bool bPassTheCode = false;

    public abstract void TODOOnDisable();

    /// <summary>
    /// Setting the value also writes the countdown label, e.g. 60 shows "60s".
    /// </summary>
    private int WaitTime
    {
        get
        {
            return _waitTime;
        }
        set
        {
            _waitTime = value;
            countDownText.text = value + "s";
        }
    }

    protected virtual void OnEnable()
    {
        // Each opening of the dialog starts with no received or passed code.
        bRecvedVerificationCode = false;
        bPassTheCode = false;
    }

    void CountDown()
    {
        // A passed code ends the countdown; CommitVerificationCodeSuccess has already restored the
        // button.
        if(bPassTheCode)
        {
            return;
        }
        WaitTime--;
        if (WaitTime > 0)
        {
            // Reschedules itself every second until the count reaches 0, then restores the resend
            // button.
            Invoke("CountDown", (1));
        }
        else
        {
            countDownText.text = string.Empty;
            countDownText.gameObject.SetActive(false);
            getCodeBtn.interactable = true;
            getCodeBtn.transform.Find("Text").GetComponent<Text>().text = "获取验证码";
        }
    }
    private int _waitTime;
    public void GetVerificationCode(CodeType codeType)
    {
        // Once the code has passed, no new code is requested.
        if(bPassTheCode)
        {
            CommonFunc.ShowMessage("验证码已验证", 0f, null);
            return;
        }

        string inputMobileNum = phoneNumber.GetComponent<InputField>().text;
        if (inputMobileNum == string.Empty)
        {
            CommonFunc.ShowMessage("电话号码不能为空", 0f, null);
            return;
        }
        // Requires a leading 1 and ten more digits at the start. With no end anchor, longer inputs
        // that begin this way also match.
        if (!System.Text.RegularExpressions.Regex.IsMatch(inputMobileNum, "^[1]{1}[0-9]{10}"))
        {
            CommonFunc.ShowMessage("电话号码错误", 0f, null);
            return;
        }

        // The button is locked and the countdown started before the request is sent;
        // GetVerificationCodeFailed undoes both.
        getCodeBtn.interactable = false;
        getCodeBtn.transform.Find("Text").GetComponent<Text>().text = string.Empty;
        countDownText.gameObject.SetActive(true);
        WaitTime = 60;
        Invoke("CountDown", (1));

        WWWForm sendForm = new WWWForm();
        sendForm.AddField("phonenum", inputMobileNum);

        //根据类型发送不同请求
        string url = null;
        // A code type outside these three leaves url null.
        switch (codeType)
        {
            case CodeType.SendCode:
                url = "SendCode";
                break;
            case CodeType.SendForgetCode:
                url = "SendForgetCode";
                break;
            case CodeType.SendBindPhone:
                url = "SendBindPhone";
                break;
        }

        StartCoroutine(WebManager.Instance().SendCodeRequest(sendForm, url));
    }

    public void GetVerificationCodeSuccess()
    {
        CommonFunc.ShowMessage("验证码已发送，请注意查收", 0f, null);
        Debug.Log("GetSeccuess");
        // Records that a code has been sent.
        bRecvedVerificationCode = true;
    }

    public void GetVerificationCodeFailed()
    {
        Debug.Log("获取验证码失败");
        // Stops the pending countdown so it cannot change the button later; the button is restored
        // at once instead.
        CancelInvoke("CountDown");
        getCodeBtn.interactable = true;
        getCodeBtn.transform.Find("Text").GetComponent<Text>().text = "获取验证码";
        countDownText.text = string.Empty;
        countDownText.gameObject.SetActive(false);
    }

    public void CommitVerificationCodeSuccess()
    {
        Debug.Log("CommitSeccuess");
        // After this, CommitGetVerificationCode skips the server and calls CommitCodeSeccuess
        // directly.
        bPassTheCode = true;

        getCodeBtn.transform.Find("Text").GetComponent<Text>().text = "获取验证码";
        countDownText.text = string.Empty;
        countDownText.gameObject.SetActive(false);
        getCodeBtn.interactable = true;
        //调用事件
        CommitCodeSeccuess();
    }

    public void CommitVerificationCodeFailed()
    {

    }

    public abstract void CommitCodeSeccuess();

    protected virtual void CommitGetVerificationCode(string strMobileNum,string verificationCode)
    {
        //验证码
        if(bPassTheCode)
        {
            // A code that has already passed calls the hook again without a new CheckCode request.
            CommitCodeSeccuess();
        }
        else
        {
            WWWForm checkCodeForm = new WWWForm();
            checkCodeForm.AddField("phonenum", strMobileNum);
            checkCodeForm.AddField("code", verificationCode);
            // Sends the phone number and entered code to the CheckCode endpoint.
            StartCoroutine(WebManager.Instance().SendCodeRequest(checkCodeForm,"CheckCode"));
        }
    }

    protected virtual void OnDisable()
    {
        // Resets the button, inputs and flags so the next opening starts fresh, then lets the
        // subclass clean up.
        getCodeBtn.interactable = true;
        getCodeBtn.transform.Find("Text").GetComponent<Text>().text = "获取验证码";
        countDownText.text = string.Empty;
        countDownText.gameObject.SetActive(false);

        codeInput.text = string.Empty;
        phoneNumber.text = string.Empty;
        bRecvedVerificationCode = false;
        bPassTheCode = false;
        TODOOnDisable();
    }
}
