/*
 * Shows one of three leaderboards, charm, score or power, with the player's own position. Clicking
 * a tab either sends a fresh rank-list request through WebSendMessage or, for charm when a list is
 * already cached, shows it straight away. ShowRanks picks the matching list from NetManager's
 * userData, marks the active tab, sizes and refreshes the looping scroll view, and writes the
 * player's rank. RankItem cells read curRankType and sprCup from this component, so curRankType
 * must be set before the scroll view refreshes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class RankDlg : MonoBehaviour {
	public Sprite[] sprCup;

	public GameObject[] btns;

	[HideInInspector]
	public RankType curRankType;

	/// <summary>
	/// Charm reuses its cached list when it holds entries and asks the server only while it is
	/// empty.
	/// </summary>
	public void OnClick_Meili () {
		if (NetManager.Instance ().userData.meiliRankItemDataList.Count <= 0) {
			SendFreshRankList (RankType.Meili);
		} else {
			ShowRanks (RankType.Meili);
		}
	}

	/// <summary>
	/// Score and power skip the cache and always send a request; this method only sends it and
	/// never calls ShowRanks.
	/// </summary>
	public void OnClick_Score () {
		SendFreshRankList (RankType.Score);
	}

	public void OnClick_BattleScore () {
		SendFreshRankList (RankType.Power);
	}

	/// <summary>
	/// Brings back the hall bottom bar on its main page; this dialog is not hidden here.
	/// </summary>
	public void OnClick_Return () {
		GameObject canvas = GameObject.Find ("Canvas");
		Transform hallBottom = canvas.transform.Find ("HallBottom");
		hallBottom.gameObject.SetActive (true);
		hallBottom.GetComponent<HallBottomDlg> ().ShowingPage = HallPageEnum.main;
	}

	public void ShowRanks (RankType rankType) {
		curRankType = rankType;

		ActiveCurRankButton ();

		List<RankItemData> rankItemDataList = null;
		switch (rankType) {
		case RankType.Meili:
			rankItemDataList = NetManager.Instance ().userData.meiliRankItemDataList;
			break;
		case RankType.Score:
			rankItemDataList = NetManager.Instance ().userData.scoreRankItemDataList;
			break;
		case RankType.Power:
			rankItemDataList = NetManager.Instance ().userData.battleInfoRankItemDataList;
			break;
		default:
			return;
		}

		Transform scrollView = transform.Find ("ScrollView");
		// totalCount is set before Refresh so the scroll view rebuilds exactly one cell per entry.
		scrollView.GetComponent<LoopVerticalScrollRect> ().totalCount = rankItemDataList.Count;
		scrollView.GetComponent<SG.InitOnStart> ().Refresh ();

		Transform textInfo = transform.Find ("ImageBg/TextInfo");
		int rank = GetMyRank (rankItemDataList);
		if (rank > 0) {
			textInfo.GetComponent<Text> ().text = string.Format ("自己的排名: {0}", rank);
		} else {
			textInfo.GetComponent<Text> ().text = "自己的排名: 未上榜";
		}
	}

	public void SendFreshRankList (RankType rankType = RankType.Power) {
		WebSendMessage.Instance ().SendGetGameSortedListService ((int)rankType);
	}

	/// <summary>
	/// Returns the 1-based position of the logged-in user, e.g. index 0 gives rank 1, or -1 if the
	/// user is absent.
	/// </summary>
	private int GetMyRank (List<RankItemData> rankItemDataList) {
		int userid = NetManager.Instance ().userData.userid;
		for (int index = 0; index < rankItemDataList.Count; ++index) {
			if (rankItemDataList [index].userid == userid) {
				return index + 1;
			}
		}
		return -1;
	}

	private void ActiveCurRankButton () {
		for (int index = 0; index < btns.Length; ++index) {
			btns [index].GetComponent<Image> ().sprite = btns [index].GetComponent<Button> ().spriteState.disabledSprite;
		}
		// Assumes btns follows the numeric RankType order starting at 1: a value of 1 selects
		// btns[0]. Every other button gets its disabled sprite and the current one its pressed
		// sprite.
		int rankIndex = (int)curRankType - 1;
		btns [rankIndex].GetComponent<Image> ().sprite = btns [rankIndex].GetComponent<Button> ().spriteState.pressedSprite;
	}
}
