/*
 * Runs the competition list screen. On enable it requests the race list after a short delay and
 * starts a loop that refreshes the remaining time of the shown items every ten seconds. Refresh
 * rebuilds the looping scroll view with one cell per race. Return closes the detail panel, then
 * the schedule panel, and only then leaves: in the Login scene it hides itself and restores the PK
 * and bottom panels, elsewhere it loads Login. Sign-up goes through a confirm dialog that
 * remembers the chosen race.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using SG;

public class CompetitionDlg : MonoBehaviour
{
	public Sprite[] sprItemBg;

	[SerializeField]
	private GameObject detail;	// 调整显示优先级，如果detail面板开启，则点击返回直接关闭

	[SerializeField]
	private GameObject schedule;	// 调整显示优先级，如果赛程面板开启，则点击返回直接关闭

	[SerializeField]
	private GameObject askSignUp;

	private CompetitionInfo curInfo;

	private WaitForSeconds wait10sec = new WaitForSeconds(10.0f);    // 每隔10秒刷新一次时间

	//--------------------------------------------------
	private void OnEnable()
	{
		// The list request is delayed by a quarter second and is the same one a pull-down refresh
		// sends.
		Invoke("OnDragDownEnd", 0.25f);
		StartCoroutine(RefreshTimeLeft());
	}

	private void OnDisable()
	{
		StopCoroutine(RefreshTimeLeft());
	}

	private void Start()
	{
		// 用来刷新添加物体后的ScrollView得
		Canvas.ForceUpdateCanvases();
	}


	public void OnClick_Return()
	{
		AudioManager.Instance().PlayBtnClick();
		if (detail.activeSelf)
		{
			detail.SetActive(false);
		}
		else if (schedule.activeSelf)
		{
			schedule.SetActive(false);
		}
		else
		{
			NetManager.Instance().userData.ResetCompetitionData();
			if (SceneManager.GetActiveScene().name == "Login")//只需要隐藏，不需要destroy
			{
				this.gameObject.SetActive(false);
				Transform upPanel = UIRootManager.Instance.transMainPanel.Find("UpPanel");
				if(upPanel != null)
				{
					Transform tr0 = upPanel.Find("PK");
					if(tr0 != null) tr0.gameObject.SetActive(true);
				}

				Transform bottomPanel = UIRootManager.Instance.transMainPanel.Find("BottomPanel");
				if(bottomPanel != null) bottomPanel.gameObject.SetActive(true);
			}
			else
			{
				SceneManager.LoadScene("Login");
			}
		}
	}

	public void OnClick_AskSignUpDlgConfirm()
	{
		// Cost type is 2 when a stone fee is set, else 1 for a gold fee, else 0; stone wins when
		// both are set.
		int nCostType = 0;
		if (curInfo.raceInfo.signcoststone > 0)
		{
			nCostType = 2;
		}
		else if (curInfo.raceInfo.signcostgold > 0)
		{
			nCostType = 1;
		}
		WebSendMessage.Instance().SendSignUpRaceService(curInfo.raceInfo.raceid, nCostType);

		AudioManager.Instance().PlayBtnClick();
		askSignUp.SetActive(false);
	}

	public void OnClick_AskSignUpDlgCancel()
	{
		AudioManager.Instance().PlayBtnClick();
		askSignUp.SetActive(false);
	}

	/// <summary>
	/// Must run before the confirm button is pressed, since OnClick_AskSignUpDlgConfirm reads the
	/// curInfo stored here.
	/// </summary>
	public void ShowAskSignUpDlg(CompetitionInfo c)
	{
		curInfo = c;
		askSignUp.SetActive(true);
		Transform trText = askSignUp.transform.Find("TextContent");
		if (curInfo.raceInfo.signcoststone > 0)
		{
			trText.GetComponent<Text>().text = string.Format("需要花费{0}钻石，确定报名？", curInfo.raceInfo.signcoststone);
		}
		else if (curInfo.raceInfo.signcostgold > 0)
		{
			trText.GetComponent<Text>().text = string.Format("需要花费{0}金币，确定报名？", curInfo.raceInfo.signcostgold);
		}
		else
		{
			trText.GetComponent<Text>().text = "不需要花费任何钻石、金币，确定报名？";
		}
	}

	public void Refresh()
	{
		// Old cells are cleared before totalCount is set, so the view is rebuilt from the current
		// competition list.
		Transform tr = transform.Find("Loop Vertical Scroll Rect");
		tr.GetComponent<InitOnStart>().ClearScrollView();
		tr.GetComponent<LoopVerticalScrollRect>().totalCount = NetManager.Instance().userData.competitionInfoList.Count;
		tr.GetComponent<InitOnStart>().Refresh();
	}

	private IEnumerator RefreshTimeLeft()
	{
		// Each pass waits first, so the first time update comes ten seconds after enabling.
		while (gameObject.activeSelf)
		{
			yield return wait10sec;
			Transform content = transform.Find("Loop Vertical Scroll Rect/Content");
			for (int i = 0; i < content.childCount; i++)
			{
				CompetitionItem item = content.GetChild(i).GetComponent<CompetitionItem>();
				if(item != null) item.RefreshTime();
			}
		}
	}

	/// <summary>
	/// 下拉刷新后调用
	/// </summary>
	public void OnDragDownEnd()
	{
		WebSendMessage.Instance().SendGetRaceListService();
	}

	/// <summary>
	/// Pulling up also re-requests the whole race list.
	/// </summary>
	public void OnDragUpEnd()
	{
		WebSendMessage.Instance().SendGetRaceListService();
	}
}
