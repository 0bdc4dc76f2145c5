/*
 * Builds develop card data from numeric card IDs through a lazily created shared instance. Each ID
 * from 401 to 410 gets a name, a description and its skills. IDs 401 and 410 each get two skills,
 * and every other listed ID gets one. CreateCard maps an ID array to a list in the same order.
 */
using System.Collections.Generic;

public class Duel_Create_DevelopCard
{
    private static Duel_Create_DevelopCard instance;

    /// <summary>
    /// The constructor is public, so instances can also be created outside Instance().
    /// </summary>
    public Duel_Create_DevelopCard()
    {
    }
    public static Duel_Create_DevelopCard Instance()
    {
        // The instance is created on first use and reused by every later call.
        if (instance == null)
        {
            instance = new Duel_Create_DevelopCard();
        }
        return instance;
    }

    public List<Duel_DevelopCard_Data> CreateCard(int[] randomCardIDs)
    {
        List<Duel_DevelopCard_Data> vecCard = new List<Duel_DevelopCard_Data>();

        // A null array gives an empty list rather than an exception.
        if (null == randomCardIDs)
        {
            return vecCard;
        }
        // Duplicate IDs produce separate, independent data objects.
        for (int i = 0; i < randomCardIDs.Length; i++)
        {
            vecCard.Add(GetDevelopCardData(randomCardIDs[i]));
        }
        return vecCard;
    }

    public Duel_DevelopCard_Data GetDevelopCardData(int cardID)
    {
        Duel_DevelopCard_Data developCard = new Duel_DevelopCard_Data();
        // An ID not matched below falls through and returns a new data object with no base info,
        // description or skills set.
        switch (cardID)
        {
            case 401:
                developCard.SetBaseInfo(401, "农林");
                developCard.description = "立即获得6金，该标记价值4分。";
                // Card 401 and card 410 both grant Win6Gold, each paired with a different second
                // skill.
                developCard.AddSkill(Duel_Develop.Skill.Win6Gold);
                developCard.AddSkill(Duel_Develop.Skill.Win4Score);
                break;
            case 402:
                developCard.SetBaseInfo(402, "土木");
                developCard.description = "建造奇观时可以减少2份资源花费。";
                developCard.AddSkill(Duel_Develop.Skill.BuildWonderLessTwoResources);
                break;
            case 403:
                developCard.SetBaseInfo(403, "商业");
                developCard.description = "当对手用交易的方式获得资源（木材、石料、砖块、丝绸、陶瓷）时，支付的金币归你所有。";
                developCard.AddSkill(Duel_Develop.Skill.OppoGoldForResourceToYou);
                break;
            case 404:
                developCard.SetBaseInfo(404, "律法");
                developCard.description = "该标记相当于一个科技符号。";
                developCard.AddSkill(Duel_Develop.Skill.OneSpecialScience);
                break;
            case 405:
                developCard.SetBaseInfo(405, "工艺");
                developCard.description = "建造每张蓝色卡牌时都可以减少2份资源花费。";
                developCard.AddSkill(Duel_Develop.Skill.BuildBlueCardLessTwoResources);
                break;
            case 406:
                developCard.SetBaseInfo(406, "数理");
                developCard.description = "游戏结束时，玩家每拥有一个成就标记（包含此标记）就可以获得3分。";
                developCard.AddSkill(Duel_Develop.Skill.GameOverWin3ScorePerScience);
                break;
            case 407:
                developCard.SetBaseInfo(407, "美食");
                developCard.description = "该标记价值7分。";
                developCard.AddSkill(Duel_Develop.Skill.Win7Score);
                break;
            case 408:
                developCard.SetBaseInfo(408, "军事");
                developCard.description = "该标记进入游戏后，拥有此标记的玩家所有新建成的军事卡都将获得1个额外的战力，奇观卡不享受此加成。";
                developCard.AddSkill(Duel_Develop.Skill.ConflictExtraOne);
                break;
            case 409:
                developCard.SetBaseInfo(409, "宗教");
                developCard.description = "该玩家所有往后建设的奇观均拥有额外1回合的效果，此效果与奇观本身的额外回合效果不能重复生效。";
                developCard.AddSkill(Duel_Develop.Skill.BuildWonderOnceMore);
                break;
            case 410:
                developCard.SetBaseInfo(410, "都城");
                developCard.description = "立即获得6金币，每当你通过连锁效果免费建造1个建筑时，你可以获得4金币。";
                developCard.AddSkill(Duel_Develop.Skill.Win6Gold);
                developCard.AddSkill(Duel_Develop.Skill.ChainBuildEraCardWin4Gold);
                break;
        }
        return developCard;
    }
}
