/*
 * A mission-action vote panel. Each of its two buttons sends its ACTION_RESULT value through the
 * network sender and destroys the panel, so one panel sends at most one vote. ShowPanel sets the
 * detail text and disables the fail button for roles 3, 4 and 1, leaving those players only the
 * success vote.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Avalon
{
	public class Avalon_PanelActionVote : MonoBehaviour
	{

		private void Start()
		{
			transform.Find("ImagePanel/ButtonSuccess").GetComponent<Button>().onClick.AddListener(() =>
			{
				NetManager.Instance().netSendMsg.avalon.SendACTIONVOTE((int)ACTION_RESULT.ACTION_SUCCESS);
				Destroy(gameObject);
			});

			transform.Find("ImagePanel/ButtonFail").GetComponent<Button>().onClick.AddListener(() =>
			{
				NetManager.Instance().netSendMsg.avalon.SendACTIONVOTE((int)ACTION_RESULT.ACTION_FAIL);
				Destroy(gameObject);
			});
		}

		internal void ShowPanel(string message)
		{
			transform.Find("ImagePanel/TextDetails").GetComponent<Text>().text = message;

			if ((Avalon_Data.Instance().myRole == 3) ||
				(Avalon_Data.Instance().myRole == 4) ||
				(Avalon_Data.Instance().myRole == 1))
			{
				transform.Find("ImagePanel/ButtonFail").GetComponent<Button>().interactable = false;
			}
		}
	}
}
