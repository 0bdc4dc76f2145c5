/*
 * Shows a team vote result: QES_SUCCESS reveals the success image and text, and any other value
 * reveals the fail pair. Unlike the action result panel, it always removes itself after 8 seconds
 * and then runs the callback.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Avalon
{
	public class Avalon_PanelVoteResult : MonoBehaviour
	{

		System.Action callback;

		public void ShowPanel(int result, string message, System.Action callback)
		{
			if (result == (int)QESRESULT.QES_SUCCESS)
			{
				transform.Find("ImageSuccess").gameObject.SetActive(true);
				transform.Find("ImageSuccessTxt").gameObject.SetActive(true);
			}
			else
			{
				transform.Find("ImageFail").gameObject.SetActive(true);
				transform.Find("ImageFailTxt").gameObject.SetActive(true);
			}
			transform.Find("TextDetails").GetComponent<Text>().text = message;
			this.callback = callback;
			Invoke("Destroy", 8f);
		}

		void Destroy()
		{
			Destroy(gameObject);
			if (callback != null)
			{
				callback();
			}
		}
		
	}
}
