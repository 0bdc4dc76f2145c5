using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// After a phone is bound to a third-party account, sets the password for logging in with that
/// phone.
/// </summary>
public class BindPhoneSetPwdDlg : MonoBehaviour
{
    public void OnClick_Close()
    {
        GameObject.Destroy(this.gameObject);
    }

    public void OnClick_Confirm()
    {
        string strPwd = transform.Find("ImageBG/InputField/InputFieldPwd").GetComponent<InputField>().text;
        string strPwdAg = transform.Find("ImageBG/InputField/InputFieldPwdAg").GetComponent<InputField>().text;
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

        // 第三方账号原本没有密码
        WebSendMessage.Instance().SendModifyPwdService(string.Empty, strPwd);
    }

    public void BindPasswordsuccess()
    {
        CommonFunc.ShowMessage("密码设置成功", 0, null);
        GameObject.Destroy(this.gameObject);
    }
}
