/*
 * Turns a built-in table of twelve wonder card strings into Duel_WonderCard_Data objects on
 * request. One shared instance comes from GetInstance. GetWonderCardData picks a row by its
 * one-based ID, and ParseCardData splits that row on ':' into thirteen fields, using SplitToArray
 * for the comma lists of resource codes. Nothing is cached, so each lookup parses the row again
 * and returns a new object.
 */
using System;

public class Duel_Create_WonderCard
{
	private static Duel_Create_WonderCard instance;

	/// <summary>
	/// Each row holds, in order: ID, name, needed resource codes, gold, opponent gold loss, score,
	/// conflict, oneAbandonDevelopSignIn3, OR-resource codes (possibly empty), onceMore,
	/// oppoLoseOneElement, oneAbandonCard and description. A row's position must equal its ID minus
	/// one for GetWonderCardData to find it.
	/// </summary>
	private string[] cards = new string[]
	{
        "1:华山:1,1,1,5:0:0:9:0:0::0:0:0:该奇观价值9分。",

        "2:钟楼:3,3,4,5:6:0:3:0:0::1:0:0:玩家立刻获得6金；玩家获得一个额外的行动回合并立即执行；该奇观价值3分。",

        "3:大唐芙蓉园:3,1,1,4:0:0:3:1:0::0:2:0:摧毁对手一张灰色资源卡：丝绸，陶瓷，并将其丢至弃牌堆；该奇观使玩家获得1战力；该奇观价值3分。",

        "4:碑林:3,3,1,2:0:0:2:0:0:4,5:1:0:0:该奇观每回合可代替1丝绸或者1陶瓷；玩家获得一个额外的行动回合并立即执行；该奇观价值2分。",

        "5:秦始皇兵马俑:3,1,2,5,5:0:0:3:1:0::0:1:0:摧毁对手一张棕色资源卡：木材，石料，砖块，并将其丢至弃牌堆；该奇观使玩家获得1战力；该奇观价值3分。",

        "6:陕西历史博物馆:3,3,3,4,5:0:0:4:0:1::0:0:0:从游戏开始前丢弃的成就标记中随机抽取三张，选择一张直接获得；该奇观价值4分。",

        "7:华清池:1,2,4,4:0:0:6:0:0::1:0:0:玩家获得一个额外行动回合并立即执行；该奇观价值6分。",

        "8:黄帝陵:2,2,2,4:0:0:3:2:0::0:0:0:该奇观使玩家获得2战力；该奇观价值3分。",

        "9:法门寺:3,1,4,5:12:0:0:0:0::1:0:0:玩家立刻获得12金；玩家获得一个额外行动回合并立即执行。",

        "10:乾陵:2,2,5,4,4:0:0:2:0:0::0:0:1:从弃牌堆中挑选一张卡牌直接免费建造；该奇观价值2分。",

        "11:西安城墙:1,1,2,2,5:3:3:3:0:0::1:0:0:玩家立刻获得3金；对手金币减3；玩家获得一个额外的行动回合并立即执行；该奇观价值3分。",

        "12:大雁塔:3,1,5,5:0:0:4:0:0:1,2,3:0:0:0:该奇观每回合可代替1木材或者1石料或者1砖块；该奇观价值4分。"
    };

	public Duel_Create_WonderCard()
	{
	}

	/// <summary>
	/// Created lazily on the first call; later calls return that same object.
	/// </summary>
	public static Duel_Create_WonderCard GetInstance()
	{
		if (Duel_Create_WonderCard.instance == null)
		{
			Duel_Create_WonderCard.instance = new Duel_Create_WonderCard();
		}
		return Duel_Create_WonderCard.instance;
	}

	/// <summary>
	/// Null or empty input gives null. Any other input gives a new object, but its fields keep
	/// their defaults unless the split yields exactly thirteen parts. A non-numeric number field
	/// makes int.Parse throw a FormatException.
	/// </summary>
	public Duel_WonderCard_Data ParseCardData(string cardStr)
	{
		bool flag = cardStr == null || cardStr.Equals(string.Empty);
		Duel_WonderCard_Data result;
		if (flag)
		{
			result = null;
		}
		else
		{
			Duel_WonderCard_Data duel_WonderCard_Data = new Duel_WonderCard_Data();
			string[] array = cardStr.Split(new char[]
			{
				':'
			});
			if (array != null && array.Length == 13)
			{
				duel_WonderCard_Data.ID = int.Parse(array[0]);
				duel_WonderCard_Data.name = array[1];
				// Example: "3,1,1,4" becomes {3,1,1,4}, which the Duel_Resource codes read as
				// wood, stone, stone, china.
				duel_WonderCard_Data.need.resources = this.SplitToArray(array[2]);
				duel_WonderCard_Data.worth.gold = int.Parse(array[3]);
				duel_WonderCard_Data.worth.oppoLoseGold = int.Parse(array[4]);
				duel_WonderCard_Data.worth.score = int.Parse(array[5]);
				duel_WonderCard_Data.worth.conflict = int.Parse(array[6]);
				duel_WonderCard_Data.worth.oneAbandonDevelopSignIn3 = int.Parse(array[7]);
				// An empty field leaves orResources null, which ArrayToString prints as "null".
				duel_WonderCard_Data.worth.orResources = this.SplitToArray(array[8]);
				duel_WonderCard_Data.worth.onceMore = int.Parse(array[9]);
				duel_WonderCard_Data.worth.oppoLoseOneElement = int.Parse(array[10]);
				duel_WonderCard_Data.worth.oneAbandonCard = int.Parse(array[11]);
				duel_WonderCard_Data.description = array[12];
			}
			result = duel_WonderCard_Data;
		}
		return result;
	}

	/// <summary>
	/// Null or empty gives null. Otherwise each comma part is parsed, so "4,5" gives {4,5}, while a
	/// blank part such as the middle of "4,,5" makes int.Parse throw.
	/// </summary>
	public int[] SplitToArray(string str)
	{
		bool flag = string.IsNullOrEmpty(str);
		int[] result;
		if (flag)
		{
			result = null;
		}
		else
		{
			string[] array = str.Split(new char[]
			{
				','
			});
			int[] array2 = new int[array.Length];
			int num = 0;
			while (num < array.Length && num >= 0)
			{
				array2[num] = int.Parse(array[num]);
				num++;
			}
			result = array2;
		}
		return result;
	}

	/// <summary>
	/// Valid IDs run from 1 to 12. Any other ID indexes outside the table and throws
	/// IndexOutOfRangeException.
	/// </summary>
	public Duel_WonderCard_Data GetWonderCardData(int wonderCardID)
	{
		return this.ParseCardData(this.cards[wonderCardID - 1]);
	}
}
