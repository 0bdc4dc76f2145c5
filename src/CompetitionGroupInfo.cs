/*
 * Models one competition group: its id, name, finished flag and teams, where each team holds its
 * own group id, team id, win count, rise value and players.
 */
using System.Collections.Generic;

public class CompetitionGroupInfo
{
    public int groupid;
    public string groupname;
    public bool bOver;
    public List<RaceTeam> teams;

    public CompetitionGroupInfo()
    {
        teams = new List<RaceTeam>();
    }

    ~CompetitionGroupInfo()
    {
        teams.Clear();
    }

    public class RaceTeam
    {
        public int groupid;
        public int teamid;
        public int winCount;
        public int nRise;
        public List<CompetitionInfo.RacePlayer> playerList;

        /// <summary>
        /// Creates the player list empty so players can be added without a null check.
        /// </summary>
        public RaceTeam()
        {
            playerList = new List<CompetitionInfo.RacePlayer>();
        }

        ~RaceTeam()
        {
            playerList.Clear();
        }
    }
}
