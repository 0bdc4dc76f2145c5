/*
 * Shared game settings held in one lazily created object: instance() builds it on the first call,
 * and gameRule is read from DataResources at that moment.
 */
using UnityEngine;
using Stones;

namespace Stones{
	public class GameRuleSetting{
		public GameMode mode = GameMode.Guide;
		// 游戏规则，传入2人。3人，4人静态规则数据
		public GameRuleItem gameRule = DataResources.instance().player2Mode;

		public StoneGameVersion stoneVersion;

		public RoomBean room;	//联机用到房间

		static GameRuleSetting setting;
		public static GameRuleSetting instance(){
			if (setting == null) {
				setting = new GameRuleSetting ();
			}
			return setting;
		}
	}
}
