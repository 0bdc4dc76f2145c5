/*
 * One row of the tournament list. ScrollCellIndex binds it to an index, and every later action
 * reads that index again from the user data's competitionInfoList, so the row reflects the current
 * list. The owning dialog is found three parents up when first needed and supplies the background
 * sprites and the sub-panels. The button text and the click result both follow raceInfo.state and
 * whether racePlayer is the local user. RefreshTime is public so the countdown can be redrawn
 * alone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One tournament row: title, cost, state and the time left of the current step; sign up, start
/// the next match, open the schedule or the rules and rewards.
/// </summary>
public class CompetitionItem : MonoBehaviour
{
	[SerializeField]
	Image imgBg;
	[SerializeField]
	Text txtTitle;
	[SerializeField]
	Text txtCost;
	[SerializeField]
	Text txtTime;
	[SerializeField]
	Text btnText;

	/// <summary>
	/// Position in competitionInfoList; GetInfo checks it against the list's current length.
	/// </summary>
	int index;

	CompetitionDlg dlg;

	void InitDlg()
	{
		// 行位于 Competition/Loop Vertical Scroll Rect/Content 下
		if (dlg == null && transform.parent != null && transform.parent.parent != null && transform.parent.parent.parent != null)
		{
			dlg = transform.parent.parent.parent.GetComponent<CompetitionDlg>();
		}
	}

	CompetitionInfo GetInfo()
	{
		List<CompetitionInfo> list = NetManager.Instance().userData.competitionInfoList;
		// A stale index after the list shrinks gives null, and every caller then does nothing.
		if (index >= list.Count)
		{
			return null;
		}
		return list[index];
	}

	bool IsSignedUp(CompetitionInfo info)
	{
		return info.racePlayer.userid == NetManager.Instance().userData.userid;
	}

	void ScrollCellIndex(int idx)
	{
		index = idx;
		CompetitionInfo info = GetInfo();
		if (info == null)
		{
			return;
		}

		InitDlg();
		if (dlg != null && dlg.sprItemBg.Length > 0)
		{
			// Backgrounds cycle: with three sprites, row 4 uses sprite 1.
			imgBg.sprite = dlg.sprItemBg[idx % dlg.sprItemBg.Length];
		}

		txtTitle.text = info.raceInfo.title;
		if (info.raceInfo.signcoststone > 0)
		{
			txtCost.text = string.Format("报名费：{0}钻石", info.raceInfo.signcoststone);
		}
		else if (info.raceInfo.signcostgold > 0)
		{
			txtCost.text = string.Format("报名费：{0}金币", info.raceInfo.signcostgold);
		}
		else
		{
			txtCost.text = "免费报名";
		}

		// state：0 报名中，1 比赛中，其他 已结束
		if (info.raceInfo.state == 0)
		{
			// Before the start a signed-up user sees a done label; once running, the same user
			// gets the start button.
			btnText.text = IsSignedUp(info) ? "已报名" : "报名";
		}
		else if (info.raceInfo.state == 1)
		{
			btnText.text = IsSignedUp(info) ? "开始比赛" : "比赛中";
		}
		else
		{
			btnText.text = "已结束";
		}

		RefreshTime();
	}

	/// <summary>
	/// 当前赛程距开始或结束的剩余时间
	/// </summary>
	public void RefreshTime()
	{
		CompetitionInfo info = GetInfo();
		if (info == null)
		{
			return;
		}

		CompetitionInfo.RaceStep step = null;
		for (int i = 0; i < info.raceStepList.Count; i++)
		{
			if (info.raceStepList[i].stepid == info.raceInfo.currentstepid)
			{
				step = info.raceStepList[i];
				break;
			}
		}
		// Falls back to the first step when currentstepid matches none; with no steps the time
		// text is blanked.
		if (step == null && info.raceStepList.Count > 0)
		{
			step = info.raceStepList[0];
		}
		if (step == null)
		{
			txtTime.text = string.Empty;
			return;
		}

		// Local now is compared with the converted times; which phase applies decides between the
		// start and end countdowns.
		DateTime now = DateTime.Now;
		DateTime startTime = CommonFunc.ConvertJavaLongtimeToDatetime(step.starttime);
		DateTime endTime = CommonFunc.ConvertJavaLongtimeToDatetime(step.endtime);
		if (now < startTime)
		{
			txtTime.text = string.Format("{0}  距开始{1}", step.title, FormatTimeSpan(startTime - now));
		}
		else if (now < endTime)
		{
			txtTime.text = string.Format("{0}  距结束{1}", step.title, FormatTimeSpan(endTime - now));
		}
		else
		{
			txtTime.text = string.Format("{0}  已结束", step.title);
		}
	}

	string FormatTimeSpan(TimeSpan span)
	{
		if (span.Days > 0)
		{
			return string.Format("{0}天{1}小时", span.Days, span.Hours);
		}
		if (span.Hours > 0)
		{
			return string.Format("{0}小时{1}分", span.Hours, span.Minutes);
		}
		// Under an hour, minutes round up: 59 min 30 s shows 60分 and 30 s shows 1分; 1 day 5 h
		// shows 1天5小时.
		return string.Format("{0}分", span.Minutes + 1);
	}

	public void OnClick_SignUp()
	{
		AudioManager.Instance().PlayBtnClick();
		CompetitionInfo info = GetInfo();
		if (info == null)
		{
			return;
		}

		InitDlg();
		// The same button signs up, starts the next match or only shows a message, depending on
		// state and sign-up.
		if (info.raceInfo.state == 0)
		{
			if (IsSignedUp(info))
			{
				CommonFunc.ShowMessage("已报名，请等待比赛开始");
			}
			else if (dlg != null)
			{
				dlg.ShowAskSignUpDlg(info);
			}
		}
		else if (info.raceInfo.state == 1)
		{
			if (IsSignedUp(info))
			{
				// 服务器返回房间号后进入该游戏的比赛房间
				NetManager.Instance().userData.competitionGameID = info.raceInfo.gameid;
				WebSendMessage.Instance().SendStartRaceService(info.raceInfo.raceid);
			}
			else
			{
				CommonFunc.ShowMessage("报名已截止");
			}
		}
		else
		{
			CommonFunc.ShowMessage("比赛已结束");
		}
	}

	public void OnClick_Schedule()
	{
		AudioManager.Instance().PlayBtnClick();
		CompetitionInfo info = GetInfo();
		if (info == null)
		{
			return;
		}

		InitDlg();
		if (dlg != null)
		{
			// The panel is shown at once and filled when the group data comes back.
			dlg.transform.Find("Schedule").gameObject.SetActive(true);
		}
		WebSendMessage.Instance().SendGetRaceGroupService(info.raceInfo.raceid);
	}

	/// <summary>
	/// 规则与奖励
	/// </summary>
	public void OnClick_Detail()
	{
		AudioManager.Instance().PlayBtnClick();
		CompetitionInfo info = GetInfo();
		InitDlg();
		if (info == null || dlg == null)
		{
			return;
		}

		Transform detail = dlg.transform.Find("Detail");
		detail.gameObject.SetActive(true);
		detail.Find("TextRule").GetComponent<Text>().text = info.raceInfo.rule;

		string strReward = string.Empty;
		for (int i = 0; i < info.raceRewardList.Count; i++)
		{
			CompetitionInfo.RaceReward reward = info.raceRewardList[i];
			// One line per rank, in list order; 10 stone, 0 gold and 5 cash give "<rankname>：10钻石
			// 0金币 5元".
			strReward += string.Format("{0}：{1}钻石 {2}金币 {3}元\n", reward.rankname, reward.rewardstone, reward.rewardgold, reward.rewardcash);
		}
		detail.Find("TextReward").GetComponent<Text>().text = strReward;

		// 自己获奖时可领取奖励
		CompetitionInfo.RewardPlayer myReward = null;
		for (int i = 0; i < info.rewardPlayerList.Count; i++)
		{
			if (info.rewardPlayerList[i].userid == NetManager.Instance().userData.userid)
			{
				myReward = info.rewardPlayerList[i];
				break;
			}
		}
		Button btnReward = detail.Find("ButtonReward").GetComponent<Button>();
		// The detail panel and its button are shared by all rows, so listeners from rows opened
		// earlier are removed first.
		btnReward.onClick.RemoveAllListeners();
		btnReward.gameObject.SetActive(myReward != null);
		if (myReward != null)
		{
			// Copied into locals so the listener keeps this row's ids even if the row is rebound
			// later.
			int raceid = info.raceInfo.raceid;
			int rewardid = myReward.rewardid;
			btnReward.onClick.AddListener(() =>
			{
				WebSendMessage.Instance().SendGetRaceRewardService(raceid, rewardid);
				// Hidden after one send, so a second claim needs the panel opened again.
				btnReward.gameObject.SetActive(false);
			});
		}
	}
}
