/*
 * Shows a mission vote result: a result equal to QES_SUCCESS reveals the success image and text,
 * and any other value reveals the fail pair. With isDestroy, Invoke runs the private Destroy
 * method after 8 seconds, which removes the panel and then runs the stored callback. With
 * isDestroy false, whoever owns the panel must remove it, and the callback is never run.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Avalon
{
	public class Avalon_PanelActionVoteResult : MonoBehaviour
	{

		private System.Action callback;

		public void ShowPanel(int result, string message, System.Action callback, bool isDestroy = true)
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
			if (isDestroy)
			{
				Invoke("Destroy", 8f);
			}
		}

		/// <summary>
		/// Unity defers the object's destruction to the end of the frame, so the callback after it
		/// still runs.
		/// </summary>
		private void Destroy()
		{
			Destroy(gameObject);
			if (callback != null)
			{
				callback();
			}
		}
	}
}
