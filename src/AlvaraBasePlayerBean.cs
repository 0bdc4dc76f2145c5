/*
 * Holds one player's seat, profile and result data; RefreshBaseInfo copies identity fields from
 * another bean and SetAddInfo copies end-of-game results, leaving all other fields as they were.
 */
using System.Collections.Generic;

public class AlvaraBasePlayerBean
{
    public int playerId;

    public string nickname;

    public string iconUrl;

    public int seatNum;

    public bool isrobot;

    public bool offLine;

    public bool isVip;

    public int standings;

    public int exp;

    public int gold;

    public int iswin;

    public bool isescape;

    public int sortnum;

    public List<string> skinUrlList = new List<string>();

    public bool hasFinishLastTurn;

    public int noActionCount;

    public void RefreshBaseInfo(AlvaraBasePlayerBean bean)
    {
        this.playerId = bean.playerId;
        this.nickname = bean.nickname;
        this.iconUrl = bean.iconUrl;
        this.isVip = bean.isVip;
        this.seatNum = bean.seatNum;
        this.isrobot = bean.isrobot;
        this.offLine = bean.offLine;
        // Shares the source bean's list rather than copying it, so later changes to either list
        // show in both.
        this.skinUrlList = bean.skinUrlList;
    }

    /// <summary>
    /// standings, exp and gold are overwritten with the result values, not added to.
    /// </summary>
    public void SetAddInfo(AlvaraJavaGameOverPlayerBean bean)
    {
        this.standings = bean.standings;
        this.exp = bean.exp;
        this.gold = bean.gold;
        this.iswin = bean.iswin;
        this.isescape = bean.isescape;
    }
}
