/*
 * Share panel that slides its "BG" child in and out with DOTween. Each button index shows a
 * message, and for WeChat or QQ it first checks through the ShareSDK instance on the
 * GlobalListener object that the client is installed. Every button press ends by hiding the panel.
 */
using UnityEngine;
using DG.Tweening;
using cn.sharesdk.unity3d;

public class ShareRecordDlg : MonoBehaviour
{

	void Start()
	{
	}

	static MessageBoxDlg.CompleteFunc s_onShareSuccess, s_onShareFail;

	public void ShowShareDlg()
	{
		gameObject.SetActive(true);

		transform.Find("BG").DOLocalMove(new Vector3(0, 0f, 0), 0.3f);
	}

	public void HideShareDlg()
	{
		// The object is deactivated only when the 0.3 s slide ends, so the panel stays visible
		// while it moves out.
		transform.Find("BG").DOLocalMove(new Vector3(0, -150, 0), 0.3f).OnComplete(() =>
		{
			gameObject.SetActive(false);
		});
		
	}

	public void BtnClick(int index)
	{
		switch (index)
		{
			case 0:
				CommonFunc.ShowMessage("游戏口令已复制到粘贴板");
				break;
			case 1:
				ShareSDK ss1 = GameObject.Find("GlobalListener").GetComponent<GlobalListener>().sharesdk;
				if (ss1.IsClientValid(PlatformType.WeChat))
				{
					CommonFunc.ShowMessage("游戏口令已复制到粘贴板，去微信粘贴即可分享", 0.5f, () =>
					{
						Application.OpenURL("weixin://");
					});
				}
				else
				{
					CommonFunc.ShowMessage("未安装微信");
				}

				break;
			case 2:
				ShareSDK ss2 = GameObject.Find("GlobalListener").GetComponent<GlobalListener>().sharesdk;
				if (ss2.IsClientValid(PlatformType.QQ))
				{
					CommonFunc.ShowMessage("游戏口令已复制到粘贴板，去QQ粘贴即可分享", 0.5f, () =>
					{
						CommonFunc.GoQQ();
					});
				}
				else
				{
					CommonFunc.ShowMessage("未安装QQ");
				}
				break;
			case 3:
				Debug.Log("点击空白区域关闭分享窗");
				break;
			default:
				break;
		}

		// Runs for every index, including unknown ones, so any button closes the panel.
		HideShareDlg();
	}
}
