/*
 * Collects a nickname for a new account and sends the registration request, using the account,
 * password and login type that the creator fills in after CreatSetNickname returns the component.
 * Input is checked in order: nickname present, nickname length, then credentials. Any failure
 * shows a message and stops before the request.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;

public class SetNicknameDlg : MonoBehaviour
{
    [HideInInspector]
    public string userAccount;

    [HideInInspector]
    public string thirdLoginName;

    [HideInInspector]
    public string userPwd;

    [HideInInspector]
    public string logintype;

    [HideInInspector]
    public int thirdSex;

    public InputField nicknameInputF;

    // Use this for initialization
    void Start()
    {

    }

    public void OnClick_SetNickname()
    {
        if (string.IsNullOrEmpty(nicknameInputF.text))
        {
            CommonFunc.ShowMessage("请设置昵称");
            return;
        }
        // Length counts UTF-16 code units, so a seven-character name passes and an eight-character
        // one is rejected.
        if (nicknameInputF.text.Length > 7)
        {
            CommonFunc.ShowMessage("昵称长度不得大于7个字");
            return;
        }
        if (string.IsNullOrEmpty(userAccount) ||
            string.IsNullOrEmpty(userPwd) ||
            string.IsNullOrEmpty(logintype))
        {
            CommonFunc.ShowMessage("登录失败，请重新获取授权信息");
            OnClick_Close();
            return;
        }

        WebManager.Instance().registType = logintype;
        // logintype must be an integer string here; int.Parse throws otherwise, and by then
        // registType has already been set.
        int theType = int.Parse(logintype);
        WebSendMessage.Instance().SendRegisterService(userAccount, userPwd,nicknameInputF.text,theType,thirdSex);
    }

    public void OnClick_Close()
    {
        GameObject.Destroy(this.gameObject);
    }

    public static SetNicknameDlg CreatSetNickname(Transform transParent, GameObject prefab)
    {
        GameObject obj;
        obj = GameObject.Instantiate(prefab);
        obj.name = "Nickname";
        obj.transform.SetParent(transParent, false);

        return obj.GetComponent<SetNicknameDlg>();
    }
}
