/*
 * A team vote panel: agree and reject each send their VOTE_RESULT value through the network sender
 * and destroy the panel. A third button only hides or reshows the blocker and the panel, so the
 * player can look at the board before voting, and its label switches between "隐藏" and "显示".
 */
using UnityEngine;
using UnityEngine.UI;

namespace Avalon
{
	public class Avalon_PanelVote : MonoBehaviour
	{

		/// <summary>
		/// Starts true because the panel is visible when created; the first toggle press hides it.
		/// </summary>
		private bool isShown = true;

		private void Start()
		{
			transform.Find("ImagePanel/ButtonAgree").GetComponent<Button>().onClick.AddListener(() =>
			{
				NetManager.Instance().netSendMsg.avalon.SendTEAMVOTE((int)VOTE_RESULT.VOTE_AGREE);
				Destroy(gameObject);
			});

			transform.Find("ImagePanel/ButtonDisagree").GetComponent<Button>().onClick.AddListener(() =>
			{
				NetManager.Instance().netSendMsg.avalon.SendTEAMVOTE((int)VOTE_RESULT.VOTE_REJECT);
				Destroy(gameObject);
			});

			Transform changeButton = transform.Find("ButtonChangeShowOrHide");
			changeButton.GetComponent<Button>().onClick.AddListener(() =>
			{
				isShown = !isShown;
				transform.Find("ImageBlocker").gameObject.SetActive(isShown);
				transform.Find("ImagePanel").gameObject.SetActive(isShown);
				changeButton.transform.Find("Text").GetComponent<Text>().text = isShown ? "隐藏" : "显示";
			});
		}

		public void ShowPanel(string message)
		{
			transform.Find("ImagePanel/TextDetails").GetComponent<Text>().text = message;
		}
	}
}
