using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Binds the inviter's invitation code to the account; the dialog is closed when the server
/// confirms.
/// </summary>
public class BindInvitorDlg : MonoBehaviour
{
    public void OnClick_Close()
    {
        GameObject.Destroy(this.gameObject);
    }

    public void OnClick_Confirm()
    {
        string invitationCode = transform.Find("ImageBG/InputField/InputFieldInvitationCode").GetComponent<InputField>().text;
        if (string.IsNullOrEmpty(invitationCode))
        {
            CommonFunc.ShowMessage("邀请码不能为空", 0, null);
            return;
        }
        WebSendMessage.Instance().SendBindInvitationCodeService(invitationCode);
    }
}
