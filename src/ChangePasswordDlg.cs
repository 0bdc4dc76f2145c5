using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Changes the account password: the old one, then the new one twice.
/// </summary>
public class ChangePasswordDlg : MonoBehaviour
{
    private string strNewPwd;

    public void OnClick_Close()
    {
        GameObject.Destroy(this.gameObject);
    }

    public void OnClick_Confirm()
    {
        string strOldPwd = transform.Find("ImageBG/InputField/InputFieldOldPwd").GetComponent<InputField>().text;
        string strPwd = transform.Find("ImageBG/InputField/InputFieldPwd").GetComponent<InputField>().text;
        string strPwdAg = transform.Find("ImageBG/InputField/InputFieldPwdAg").GetComponent<InputField>().text;
        if (strOldPwd == string.Empty || strPwd == string.Empty || strPwdAg == string.Empty)
        {
            CommonFunc.ShowMessage("密码不能为空", 0, null);
            return;
        }

        if (strPwd != strPwdAg)
        {
            CommonFunc.ShowMessage("密码不一致", 0, null);
            return;
        }

        strNewPwd = strPwd;
        WebSendMessage.Instance().SendModifyPwdService(strOldPwd, strPwd);
    }

    /// <summary>
    /// 保存的自动登录密码也换成新密码
    /// </summary>
    public void ChangePasswordsuccess()
    {
        if (PlayerPrefs.GetString("logintype", string.Empty) == "1" && PlayerPrefs.HasKey("password"))
        {
            PlayerPrefs.SetString("password", strNewPwd);
        }
        CommonFunc.ShowMessage("密码修改成功", 0, null);
        GameObject.Destroy(this.gameObject);
    }
}
