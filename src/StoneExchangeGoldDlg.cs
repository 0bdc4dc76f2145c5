/*
 * Converts stones into gold at ten gold per stone. Typing updates a preview, Go_Onclick checks the
 * amount and sends the exchange request, and one of two success callbacks refreshes the calling
 * screen and closes the dialog. Opening the dialog also requests the ad count.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoneExchangeGoldDlg : MonoBehaviour
{
	[SerializeField]
	private InputField inputField;

	void Start()
	{
		WebSendMessage.Instance().SendAdGetCount();
	}

	public void OnClick_CloseAddGold()
	{
		GameObject.Destroy(this.gameObject);
	}

	public void OnClick_Recharge()
	{
		GameObject.Destroy(this.gameObject);
		CommonFunc.ShowChargeDlg();
	}

	public void OnClick_PlayAd()
	{
		GameObject.Destroy(this.gameObject);
		CommonFunc.PlayAdsInHall ();
	}

	public void OnValueChange(string str)
	{
        if (string.IsNullOrEmpty(str))
            return;
        int stone_num = int.Parse(str);
        // Only values from 0 to 100000 update the preview, e.g. 250 shows 2500; any other value
        // leaves the previous text in place.
        if (stone_num >= 0 && stone_num <= 100000)
        {
            transform.Find("ImageBG/TextNum").GetComponent<Text>().text = string.Format("可兑换的金币数：{0}", stone_num * 10);
        }
    }

	public void Go_Onclick()
	{
		if (string.IsNullOrEmpty (inputField.text)) {
            CommonFunc.ShowMessage("请输入需要兑换的钻石数量");
			return;
		}
		int i = int.Parse (inputField.text);
		// The request accepts only 1 to 100000, so 0 is rejected here even though the preview
		// shows it.
		if (i <= 0 || i > 100000) {
            CommonFunc.ShowMessage("请输入正确的钻石数量");
            return;
		}

		WebSendMessage.Instance().SendStoneToGoldExchangeService(i);
	}

    public void HallStoneToGoldExchangeSuccess(UserData userData)
    {
        CommonFunc.ShowMessage("金币兑换成功");
        GameObject.Destroy(this.gameObject);//删除当前窗口
        // Destroy is deferred to the end of the frame, so transform.parent is still reachable
        // here; the parent must carry a PersonalDlg.
        transform.parent.GetComponent<PersonalDlg>().Refresh();
    }

    public void LoginStoneToGoldExchangeSuccess(UserData userData)
    {
        CommonFunc.ShowMessage("金币兑换成功");
        Transform transPer = UIRootManager.Instance.transMainPanel.Find("UpPanel/Personal");
        if (transPer != null)
        {
            transPer.GetComponent<MainUI_PersonalDlg>().Refresh(userData);
        }
        Transform trans = UIRootManager.Instance.transMainPanel.Find("UpPanel/PK");
        if (trans != null)
        {
            trans.GetComponent<PKGameDlg>().RefreshPlayerInfo();
        }

        GameObject.Destroy(this.gameObject);//删除当前窗口
    }
}
