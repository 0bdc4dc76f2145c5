/*
 * Holds a list of race scores, each with a user's id, nickname, maximum race count, wins needed,
 * wins and losses.
 */
using System.Collections.Generic;

public class CompetitionScores
{
    public List<RaceScore> raceScoreList;

    public CompetitionScores()
    {
        raceScoreList = new List<RaceScore>();
    }

    ~CompetitionScores()
    {
        raceScoreList.Clear();
    }

    public class RaceScore
    {
        public int userid;
        public string nickName;
        public int maxracecount;
        public int needwincount;
        public int wincount;
        public int losscount;
    }
}
