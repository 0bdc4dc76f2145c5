/*
 * Runs CheckNetStatus on start. Confirming calls NetManager's CheckLoudspeakerClient and
 * CheckClient, and either button destroys the dialog.
 */
using UnityEngine;

public class EnsureDlg : MonoBehaviour {
	void Start()
	{
		CheckNetStatus checkNetStatus = GetComponent<CheckNetStatus>();
		checkNetStatus.Check(EnsureDlgConfirmClick);
	}

	public void EnsureDlgCancelClick()
	{
		Destroy(this.gameObject);
	}

	void EnsureDlgConfirmClick()
	{
		NetManager.Instance().CheckLoudspeakerClient();
		NetManager.Instance().CheckClient ();

		Destroy (this.gameObject);
	}
}
