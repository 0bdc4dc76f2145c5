/// <summary>
/// AchievementItemData holds an achievement's identifiers, text, reward amounts, counters and two
/// status flags as public fields, and TitleItemData pairs a title with an id.
/// </summary>
public class AchievementItemData
{
	public int gameid;
	public int achievementid;
	public string name;
	public string description;
	public string icon;
	public int gold;
	public int stone;
	public int meili;
	public string skin;
	public string honor;
	public int honorid;
	public int asknum;
	public int series;
	public int nownum;
	public bool isaward;
	public bool isfinished;
}

public class TitleItemData
{
	public string title;
	public int id;
}
