/*
 * An agree/disagree prompt for a speaking turn: each button sends its SPEAKTURN_REQ value through
 * the network sender and destroys the panel, so only one answer is sent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Avalon
{
	public class Avalon_PanelSpeakTurn : MonoBehaviour
	{

		private void Start()
		{
			transform.Find("ImagePanel/ButtonAgree").GetComponent<Button>().onClick.AddListener(() =>
			{
				NetManager.Instance().netSendMsg.avalon.SendSPEAKTURN((int)SPEAKTURN_REQ.REQ_AGREE);
				Destroy(gameObject);
			});

			transform.Find("ImagePanel/ButtonDisagree").GetComponent<Button>().onClick.AddListener(() =>
			{
				NetManager.Instance().netSendMsg.avalon.SendSPEAKTURN((int)SPEAKTURN_REQ.REQ_UNAGREE);
				Destroy(gameObject);
			});
		}
	}
}
