/*
 * Provides a nickname change popup. CreatNicknameChangeDlg instantiates the prefab under a parent
 * and shows or hides the diamond price. Go checks that the input is not empty and that diamonds
 * cover cost, then sends the change request. ModifyNickName then applies the typed name locally
 * and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography;
using LitJson;

/// <summary>
/// 昵称修改界面
/// </summary>
public class NicknameChangeDlg : MonoBehaviour 
{
	[SerializeField] Button buttonClose;
	[SerializeField] Button buttonGo;
	[SerializeField] InputField inputField; //昵称输入框


	[SerializeField] Transform diamondCost;  //优惠相关


    [HideInInspector]
	public  int cost;

	void Awake () 
    {
		buttonClose.onClick.AddListener (() => 
        {
		    Destroy(this.gameObject);
			return;
		});
		buttonGo.onClick.AddListener (Go_Onclick);
	}

	private void Go_Onclick()
	{
		if (inputField.text == null || inputField.text == string.Empty) 
        {
			CommonFunc.ShowMessage ("昵称不能为空");
			return;
		}
		else 
        {
			// Too few diamonds stops the request locally with a message.
			if (NetManager.Instance().userData.diamond <  cost) 
            {
				CommonFunc.ShowMessage ("宝石不足");
				return;
			}
            else 
            {
                WebSendMessage.Instance().SendModifyNicknameService(inputField.text);
			}
		}
	}

	internal static void CreatNicknameChangeDlg( Transform transParent,  GameObject prefab, int cost)
	{
        var go = GameObject.Instantiate(prefab);
		go.name= "NicknameChange";
		go.transform.SetParent (transParent, false);

		NicknameChangeDlg nicknameChangeDlg = go.GetComponent<NicknameChangeDlg> ();

		// A zero cost hides the price block; otherwise its child named Text, if present, shows the
		// number.
		if (cost == 0) 
		{
			nicknameChangeDlg.diamondCost.gameObject.SetActive (false);
		}
		else
		{
			var temp = nicknameChangeDlg.diamondCost.Find("Text");
			if (temp)
            {
                temp.GetComponent<Text>().text = cost.ToString();
			}
		}

    }

    /// <summary>
    /// 为服务器端调用
    /// </summary>
    internal void ModifyNickName()
    {
        // Reads the input field again, so the popup must still exist with the submitted text;
        // updates userData and the nickname on the main personal panel.
        string nickname = this.inputField.text;
        NetManager.Instance().userData.nickname = nickname;
        var go = UIRootManager.Instance.transMainPanel.Find("UpPanel/Personal");
        if (go)
        {
            go.GetComponent<MainUI_PersonalDlg>().RefreshNickname(nickname);
        }
        CommonFunc.ShowMessage("修改成功！");
        Destroy(this.gameObject);
    }
}
