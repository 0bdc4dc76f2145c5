/*
 * Holds one tournament as the client keeps it: its settings, the local player's entry, the
 * schedule steps, the reward table and the winners. The constructor fills every member with an
 * empty object or list, so readers never meet null before data arrives. SortList then orders the
 * three lists in place for display.
 */
using System.Collections.Generic;

public class CompetitionInfo
{
    public RaceInfo raceInfo;
    public RacePlayer racePlayer;
    public List<RaceStep> raceStepList;
    public List<RaceReward> raceRewardList;
    public List<RewardPlayer> rewardPlayerList;

    public CompetitionInfo()
    {
        raceInfo = new RaceInfo();
        racePlayer = new RacePlayer();
        raceStepList = new List<RaceStep>();
        raceRewardList = new List<RaceReward>();
        rewardPlayerList = new List<RewardPlayer>();
    }

    /// <summary>
    /// 赛程按阶段，奖励及获奖玩家按名次排列
    /// </summary>
    public void SortList()
    {
        // All three sorts are ascending; List.Sort is not stable, so entries with equal keys may
        // swap.
        raceStepList.Sort((a, b) => a.stepid.CompareTo(b.stepid));
        raceRewardList.Sort((a, b) => a.ranking.CompareTo(b.ranking));
        rewardPlayerList.Sort((a, b) => a.ranking.CompareTo(b.ranking));
    }

    /// <summary>
    /// CompetitionItem reads state as 0 sign-up and 1 running, anything else ended; currentstepid
    /// selects the step in raceStepList.
    /// </summary>
    public class RaceInfo
    {
        public int raceid;
        public int gameid;
        public int gamemode;
        public string title;
        public string rule;
        public int state;
        public long createtime;
        public int currentstepid;
        public int factioncount;
        public int factionplayercount;
        public int maxplayercount;
        public int minplayercount;
        public int roomtimeout;
        /// <summary>
        /// A stone fee is shown in preference to a gold fee when both are above zero.
        /// </summary>
        public int signcostgold;
        public int signcoststone;
    }

    public class RaceStep
    {
        public int raceid;
        public int stepid;
        public int steptype;
        public string title;
        public int racecount;
        /// <summary>
        /// starttime and endtime go through CommonFunc.ConvertJavaLongtimeToDatetime before being
        /// compared with local time.
        /// </summary>
        public long starttime;
        public long endtime;
        public long lasttime;
    }

    public class RaceReward
    {
        public int raceid;
        public int rankid;
        public string rankname;
        public int ranking;
        public int rewardid;
        public int rewardcash;
        public int rewardgold;
        public int rewardstone;
    }

    public class RewardPlayer
    {
        public int raceid;
        public int rewardid;
        public int ranking;
        public int rewardcash;
        public int rewardgold;
        public int rewardstone;
        public int userid;
        public string nickname;
        public string iconurl;
    }

    /// <summary>
    /// CompetitionItem takes a userid equal to the local user's as signed up; a fresh instance
    /// holds 0.
    /// </summary>
    public class RacePlayer
    {
        public int raceid;
        public int userid;
        public string status;
        public int isrise;
        public int groupid;
        public string groupname;
        public string nickname;
        public string iconurl;
    }
}
