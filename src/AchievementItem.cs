/*
 * Fills one achievement row from the user data entry at a given index and lets the player claim
 * its reward. ScrollCellIndex reads the list held in NetManager's user data. It picks the reward
 * icon and amount, picks the button sprite from the finished and awarded flags, and sizes the
 * progress bar. It stores the entry's series as the row id. OnClick_Get later looks the entry up
 * again by that id and sends a claim request only when it is finished and not yet awarded.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AchievementItem : MonoBehaviour
{
	[SerializeField]
	private Text achName;
	[SerializeField]
	private Text content;
	[SerializeField]
	private Text title;
	[SerializeField]
	private Text progress;
	[SerializeField]
	private Image btn;
	[SerializeField]
	private Image icon;
	[SerializeField]
	private RectTransform progressBar;

	/// <summary>
	/// Holds the entry's series rather than its list index, and OnClick_Get looks the entry up by
	/// this value.
	/// </summary>
	int id;

	// 点击领取
	public void OnClick_Get()
	{
		AchievementItemData data = NetManager.Instance().userData.GetAchievementItemDataByid(this.id);
		if (data == null)
		{
			return;
		}

		if (!data.isfinished)
		{
			CommonFunc.ShowMessage("请完成后再来领取");
			return;
		}

		if (data.isaward)
		{
			return;
		}

		WebSendMessage.Instance().SendActiveAchievementService(data.achievementid);
	}

	// 具体渐次加载一个item实现函数
	private void ScrollCellIndex(int idx)
	{
		GameObject goAchievement = GameObject.Find("Canvas/Achievement");
		if (goAchievement == null)
		{
			return;
		}

		List<AchievementItemData> list = NetManager.Instance().userData.achievementItemDataList;
		if (idx >= list.Count)
		{
			//大于总数量不处理
			return;
		}
		AchievementDlg dlg = goAchievement.GetComponent<AchievementDlg>();

		AchievementItemData data = list[idx];

		id = data.series;
		achName.text = data.name;
		content.text = data.description;

		// The first positive reward among gold, stone and meili decides the icon; if none is
		// positive, the honor text is shown.
		if (data.gold > 0)
		{
			icon.sprite = dlg.gold;
			title.text = data.gold.ToString();
		}
		else if (data.stone > 0)
		{
			icon.sprite = dlg.diamond;
			title.text = data.stone.ToString();
		}
		else if (data.meili > 0)
		{
			icon.sprite = dlg.meili;
			title.text = data.meili.ToString();
		}
		else
		{
			icon.sprite = dlg.honor;
			title.text = data.honor;
		}

		if (data.isfinished)
		{
			if (data.isaward)
			{
				btn.sprite = dlg.drawn;
			}
			else
			{
				btn.sprite = dlg.undraw;
			}
		}
		else
		{
			btn.sprite = dlg.undone;
		}

		progress.text = string.Format("{0}/{1}", data.nownum, data.asknum);
		// The ratio stays 0 when asknum is 0 and is capped at 1, e.g. 3 of 4 gives width
		// 50+246*0.75 = 234.5, while 6 of 4 stops at 296.
		float t = 0;
		if (data.asknum > 0)
		{
			t = (float)data.nownum / data.asknum;
		}
		if (t > 1)
		{
			t = 1;
		}
		progressBar.sizeDelta = new Vector2(50+246 * t, progressBar.sizeDelta.y);
	}
}
