/*
 * Plain data classes for a tile-placing board game: per-player hands, boards and scores, the map
 * and card shapes built from grid pieces, network messages, a reconnect snapshot, player actions
 * and two game-over result formats. The classes have no behaviour of their own. BearsPark_AI reads
 * a player's hands, boards and pieces and builds an action bean from them. Lists in the player,
 * map and card beans start empty. The list fields in the snapshot and game beans start null until
 * something assigns them.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using DG.Tweening;

/// <summary>
/// Extends AlvaraBasePlayerBean, which supplies the playerId and seatNum that BearsPark_AI copies
/// into its actions.
/// </summary>
public class BearsPark_PlayerBean : AlvaraBasePlayerBean
{
	public int score;//积分


	/// <summary>
	/// Which of this list and finishedMaps is used depends on callers outside this document; the AI
	/// reads only finishedMaps.
	/// </summary>
	public List<BearsPark_MapBean> maps = new List<BearsPark_MapBean>();

	/// <summary>
	/// BearsPark_AI checks placeXy here to skip board slots that are already taken, and treats an
	/// empty finishedCards as the player's first card, which lifts the adjacency rule.
	/// </summary>
	public List<BearsPark_MapBean> finishedMaps = new List<BearsPark_MapBean>();//已使用的地图
	public List<BearsPark_CardBean> finishedCards = new List<BearsPark_CardBean>();//已使用的牌

	/// <summary>
	/// Each hand list is searched by the AI only at index 0, in the order these lists are declared.
	/// </summary>
	public List<BearsPark_CardBean> cards_wc= new List<BearsPark_CardBean>();//万ツ游
	public List<BearsPark_CardBean> cards_playerground= new List<BearsPark_CardBean>();//游乐场
	public List<BearsPark_CardBean> cards_foodStreet= new List<BearsPark_CardBean>();//鸟兽市
	public List<BearsPark_CardBean> cards_river= new List<BearsPark_CardBean>();//河

	public List<BearsPark_CardBean> cards_bjx= new List<BearsPark_CardBean>();//百家乡
	public List<BearsPark_CardBean> cards_xm= new List<BearsPark_CardBean>();//小镇（六边形）
	public List<BearsPark_CardBean> cards_gbx= new List<BearsPark_CardBean>();//广播局
	public List<BearsPark_CardBean> cards_wwx= new List<BearsPark_CardBean>();//五味星

	public List<BearsPark_CardBean> cards_fence= new List<BearsPark_CardBean>();//栅栏

	public List<BearsPark_GoldCardBean> goldCards= new List<BearsPark_GoldCardBean>();//金币卡牌（计数）
	public List<BearsPark_ScoreCardBean> scoreCards= new List<BearsPark_ScoreCardBean>();//得分卡

	/// <summary>
	/// The AI reads mapXy, filled and actionType from every entry with no null check, so each entry
	/// here must carry a mapXy.
	/// </summary>
	public List<BearsPark_MapPiceBean> allMapPices=new List<BearsPark_MapPiceBean>();//在地图中的所有区块（可利用的）

}

public class BearsPark_MapBean
{
	public int type;//地图类型
	public List<BearsPark_MapPiceBean> pices = new List<BearsPark_MapPiceBean>();//该地图的所有mapPice
	/// <summary>
	/// ComputPutMap compares this against the slots {0,1}, {1,1} and {1,0}.
	/// </summary>
	public int[] placeXy;//所在位置坐标

	public bool isFull;//是否已满
}

public class BearsPark_MapPiceBean
{
	public int[] xy;//在卡牌中的方位，[0,0]为中心位置

	public int actionType;//类型
	public bool filled;//是否已经摆放


	/// <summary>
	/// The AI uses these absolute coordinates both as card anchor points and for neighbour lookups.
	/// </summary>
	public int[] mapXy;//在整张大图的方位（只有服务器发过来的才有，由此确定具体等级图片的方位）
}

public class BearsPark_CardBean
{
	public int type;//该卡牌类型

	public int score;//得分游乐区卡牌  得分（得分积分卡专用）。

	public int bearType;//熊的种类。1:熊猫、2:棕熊、3:小熊、4:北极熊、5:企鹅(得分卡得分游乐场专用)

	public List<BearsPark_CardPiceBean> pices = new List<BearsPark_CardPiceBean>();//该卡牌的所有mapPice
	/// <summary>
	/// This is the same kind of coordinate as MapPiceBean.mapXy.
	/// </summary>
	public int[] firstPiceXyOnMap;//在游乐场中的方位

	/// <summary>
	/// The AI tries indices 0 to 11 in order and then resets the card to 0.
	/// </summary>
	public int rotateIndex;//切换方向的值（共12个值在常量BEARSPARK_DIRECTION.LEFT_UP中用此值标记）
	/// <summary>
	/// Placement checks read their offsets from this list, not from pices, and add them to the
	/// anchor coordinate.
	/// </summary>
	public List<BearsPark_CardPiceBean> rotatePices = new List<BearsPark_CardPiceBean>();//旋转方向的坐标，为了本人的算法方便
}


public class BearsPark_CardPiceBean
{
	public int[] xy;//在卡牌中的方位，[0,0]为中心位置
}

public class BearsPark_GoldCardBean
{
	public int type;//该卡牌类型
	public int score;//该卡金币数量
}

public class BearsPark_ScoreCardBean
{
	public int score;//，分数卡得分（得分积分卡专用。0代表未使用）。

	public int[] xyOnMap;//在地图中位置
}

public class BearsPark_MessageBean
{
	public int code;//命令
	public string body;//json

	public bool fromserver;
	public bool datarecord;
}

public class BearsPark_RecoverBean
{
	public int playerId;
	public int seatNum;

	public int currentPlayerId;
	public int currentSeatNum;

	public int actionType;

	public int leftTime;//剩余时间

	public bool isTimeOut;

	public bool needPutMap;

	public List<int> coveredResources;//老虎卡，虎爪已到者
	/// <summary>
	/// Unlike the player bean, this bean leaves its lists null unless a deserializer or caller sets
	/// them.
	/// </summary>
	public BearsPark_GameBean gameBean;
	public List<BearsPark_PlayerBean> playerBeans;
}

public class BearsPark_GameBean
{
	/// <summary>
	/// None of these lists has an initializer, so any list not sent stays null.
	/// </summary>
	public List<BearsPark_CardBean> wcCards;//万ツ游
	public List<BearsPark_CardBean> playgrounds;//游乐场
	public List<BearsPark_CardBean> foodStreets;//鸟兽市
	public List<BearsPark_CardBean> rivers;//河

	public List<BearsPark_CardBean> houses_bjx;//百家乡
	public List<BearsPark_CardBean> houses_xm;//小镇（六边形）
	public List<BearsPark_CardBean> houses_gbx;//广播局
	public List<BearsPark_CardBean> houses_wwx;//五味星

	public List<BearsPark_CardBean> fences;//栅栏

	public List<BearsPark_MapBean> maps1;//伊甸园(1)
	public List<BearsPark_MapBean> maps2;//伊甸园(2)

	public List<List<BearsPark_GoldCardBean>> goldCardBeansList;//金币卡牌（计数）

	public List<BearsPark_ScoreCardBean> scoreCards;//得分卡
}

public class BearsPark_ActionBean
{
	/// <summary>
	/// The AI sets only isrobot; isRobort stays false.
	/// </summary>
	public bool isrobot;

	public bool isRobort;

	public int playerId;
	public int seatNum;
	public int actionType;

	public int cardType;//卡牌类型
	/// <summary>
	/// This holds the 0 to 11 rotation index under which the AI found a legal fit.
	/// </summary>
	public int cardRotateIndex;//卡牌切换方向

	public int mapIndex;//地图索引
	public int mapType;//地图类型

	/// <summary>
	/// For OPERATE_MAP this is a board slot such as {1,1}; for OPERATE_CARD it is the absolute map
	/// coordinate where the card's rotated offsets are anchored.
	/// </summary>
	public int[] xy;//坐标值
}


public class BearsPark_GameOverBean
{		
	public string useTime;//游戏用时
	public int useTimeSeconds;//使用时间的秒数
	public int useStep;//游戏步骤

	public List<BearsPark_GameOverPlayerBean> players;//待游戏者信息
}

public class BearsPark_JavaGameOverBean
{		
	public List<BearsPark_JavaGameOverPlayerBean> gameresults;//待游戏者信息
}

public class BearsPark_JavaGameOverPlayerBean
{				
	public int userid;//所有者ID
	public int seatNum;//座位号
	public int standings;//排名
	public int exp;//经验值
	public int gold;//金币
	public int iswin;//是否获胜 1：获胜 0：失败 -1：平局
	public int score;//分数
	public string nickname;//昵称
	public bool isescape;//逃跑标志

	public List<string> skinUrlList = new List<string> ();
}

public class BearsPark_GameOverPlayerBean
{				
	public int playerId;//所有者ID
	public int seatNum;//座位号

	public int addStanding;//排名
	public int addExp;//经验值
	public int addGold;//金币收获数量

	/// <summary>
	/// This encoding differs from BearsPark_JavaGameOverPlayerBean.iswin, where -1 means a draw.
	/// </summary>
	public int isWin;//是否获胜 1：获胜  0、-1：失败
	public int score;//得分

	public string nickname;//昵称
	public string iconUrl;//头像地址

	public bool isVip;//vip会员标志
	public bool isEscape;//逃跑标志（费实际该项）

	public int sortnum;//排名

	public List<string> skinUrlList = new List<string> ();
}
