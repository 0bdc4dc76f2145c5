/*
 * Rebuilds the schedule panel from competitionGroupInfoList on each Refresh: old rows are
 * destroyed, then one row per group shows its name, an ended mark, and each team's players, win
 * count and promotion mark.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 比赛赛程：每个分组的对阵队伍、队员和胜场
/// </summary>
public class CompetitionSubScheduleDlg : MonoBehaviour
{
	[SerializeField]
	private Transform content;		//分组列表
	[SerializeField]
	private GameObject prefabGroup;	//分组项

	public void OnClick_Close()
	{
		AudioManager.Instance().PlayBtnClick();
		gameObject.SetActive(false);
	}

	public void Refresh()
	{
		// Runs backwards over the children; Unity defers Destroy to the end of the frame, so the
		// old rows are still present during this call.
		for (int i = content.childCount - 1; i >= 0; i--)
		{
			Destroy(content.GetChild(i).gameObject);
		}

		List<CompetitionGroupInfo> groups = NetManager.Instance().userData.competitionGroupInfoList;
		for (int i = 0; i < groups.Count; i++)
		{
			CompetitionGroupInfo group = groups[i];
			GameObject obj = Instantiate(prefabGroup);
			// false keeps the prefab's local layout instead of its world position.
			obj.transform.SetParent(content, false);

			string strTitle = group.groupname;
			if (group.bOver)
			{
				strTitle += "（已结束）";
			}
			obj.transform.Find("TextGroupName").GetComponent<Text>().text = strTitle;

			string strTeams = string.Empty;
			for (int j = 0; j < group.teams.Count; j++)
			{
				CompetitionGroupInfo.RaceTeam team = group.teams[j];
				string strPlayers = string.Empty;
				for (int k = 0; k < team.playerList.Count; k++)
				{
					if (k > 0)
					{
						strPlayers += "、";
					}
					strPlayers += team.playerList[k].nickname;
				}
				// Players A and B with 2 wins and nRise 1 give "A、B  胜2场  晋级".
				strTeams += string.Format("{0}  胜{1}场{2}\n", strPlayers, team.winCount, team.nRise > 0 ? "  晋级" : string.Empty);
			}
			obj.transform.Find("TextTeams").GetComponent<Text>().text = strTeams;
		}
	}
}
