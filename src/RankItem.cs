/*
 * Fills one leaderboard cell: name, rank, the label and value for the active board, an
 * async-loaded avatar, and a cup image in place of the number for the top three. ScrollCellIndex
 * maps a zero-based cell index to the list that RankDlg's curRankType selects, then calls
 * RefreshItem with the 1-based rank.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankItem : MonoBehaviour {
	/// <summary>
	/// Holds the user id of the row last shown, so a head click queries that player.
	/// </summary>
	private int nUserID = 0;

	public void OnClick_Head () {
		CommonFunc.ShowOtherPlayerDlg (HallPageEnum.rank);

		WebSendMessage.Instance ().SendQueryUserInfoService (nUserID);
	}

	public void RefreshItem (int rank, string strName, string url, int score, RankDlg dlg) {
		Text text = transform.Find ("TextName").GetComponent<Text> ();
		text.text = strName;

		Text textRank = transform.Find ("TextNum").GetComponent<Text> ();
		textRank.text = string.Format ("{0}", rank);

		string scoreText = string.Empty;
		switch (dlg.curRankType) {
		case RankType.Power:
			scoreText = "战力";
			break;
		case RankType.Meili:
			scoreText = "魅力";
			break;
		case RankType.Score:
			scoreText = "积分";
			break;
		}

		Text textScore = transform.Find ("TextScore").GetComponent<Text> ();
		textScore.text = string.Format ("{0}:{1}", scoreText, score);
		if (dlg.curRankType == RankType.Power) {
			textScore.color = CommonFunc.GetColorByPower (score);
		} else {
			textScore.color = Color.white;
		}

		var image = transform.Find ("ImageHead").GetComponent<Image> ();
		gameObject.GetComponent<AsyncImageDownload> ().SetAsyncImage (url, image);

		Image imageCup = transform.Find ("ImageCup").GetComponent<Image> ();
		// Ranks 1 to 3 show sprCup[rank - 1] and hide the number text, e.g. rank 2 uses sprCup[1].
		// Rank 4 and beyond show the number and hide the cup.
		bool isShow = (rank < 4);
		if (isShow) {
			imageCup.sprite = dlg.sprCup [rank - 1];
		}
		imageCup.gameObject.SetActive (isShow);

		textRank.gameObject.SetActive (!isShow);
	}

	/// <summary>
	/// The rank-list dialog is found at Canvas/Rank each time. Indexes past the list end are
	/// ignored, so spare cells keep their old contents.
	/// </summary>
	private void ScrollCellIndex (int idx) {
		GameObject ranks = GameObject.Find ("Canvas/Rank");
		RankDlg dlg = ranks.GetComponent<RankDlg> ();

		List<RankItemData> rankItemDataList = null;
		switch (dlg.curRankType) {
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

		if (idx >= rankItemDataList.Count) {
			return;
		}

		RankItemData rankItemData = rankItemDataList [idx];
		nUserID = rankItemData.userid;
		RefreshItem (1 + idx, rankItemData.nickname, rankItemData.iconUrl, rankItemData.value, dlg); 
	}
}
