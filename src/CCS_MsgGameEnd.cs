using System.Collections.Generic;

/// <summary>
/// Game end message (action 204) sent to the room, and the score list the end dialog shows.
/// Field names are the JSON keys.
/// </summary>
public class CCS_MsgGameEnd
{
    public class ScoreData
    {
        public int userid;
        public int score;
        public string url;
    }

    public int action;
    public int count;
    public string winner;
    public List<ScoreData> data = new List<ScoreData>();

    //按分数从高到低排序
    public void SortList()
    {
        data.Sort((a, b) => b.score.CompareTo(a.score));
    }
}
