/*
 * Builds the whole card catalogue in the constructor as four public lists of Gizmos_CardBean. The
 * first list holds four starting cards with negative ids. The other three are level decks with ids
 * 1–36, 37–72 and 73–108, each stored in id order. Every deck card sets its cost (payColor,
 * payNum), score, level, numeric type and skillType, plus one effect payload whose kind follows
 * type: appendCardSkillBean for 1, exchangeCardSkillBean for 2, orderCardSkillBean for 3, the
 * chooseBallSkillToRandomColors list for 4 and buildCardSkillBean for 5. Only literals are used,
 * so every instance holds the same data.
 */
using System.Collections.Generic;
/// <summary>
///Gizmos_Datas
/// </summary>
public class Gizmos_Datas
{
    /// <summary>
    /// Starting cards: all four are type 3 with skillType 0 and an orderCardSkillBean whose
    /// random1Ball is set. They leave level, color, score, payColor and payNum unassigned, unlike
    /// every deck card. Their ids, -1 to -4, cannot clash with any deck id.
    /// </summary>
    public List<Gizmos_CardBean> cardsStart;
    /// <summary>
    /// Level-1 deck of 36 cards with ids 1 to 36 in id order, so a card's index is id - 1 (card 21
    /// sits at index 20). Each of colors 1 to 4 appears on exactly nine cards, and every card has
    /// score 1 and payNum 1.
    /// </summary>
    public List<Gizmos_CardBean> cards1;
    /// <summary>
    /// Level-2 deck of 36 cards with ids 37 to 72 in order, so index = id - 37 (card 60 is at index
    /// 23). Colors 1 to 4 get nine cards each, the deck has no type 3 cards, and score always
    /// equals payNum, either 2 or 3.
    /// </summary>
    public List<Gizmos_CardBean> cards2;
    /// <summary>
    /// Level-3 deck of 36 cards with ids 73 to 108 in order, so index = id - 73. It has no type 4
    /// cards. Colors 1 to 4 get eight cards each and color 5 the remaining four. It is the only
    /// deck where score and payNum can differ.
    /// </summary>
    public List<Gizmos_CardBean> cards3;
    /// <summary>
    /// Allocates fresh lists and fresh card, bean and inner list objects on every call, so two
    /// Gizmos_Datas instances never share a card object and editing one card's data touches no
    /// other. Across all lists, cards that share a skillType carry matching effect data, and the
    /// values in use run from 0 to 66, rising deck by deck. When adding a card with an existing
    /// effect, reuse that effect's skillType to keep this pairing intact.
    /// </summary>
    public Gizmos_Datas()
    {
        // 初始抽到的起手牌
        cardsStart = new List<Gizmos_CardBean>();
        // Id -1. The four starting cards differ only in id, yet each builds its own
        // Gizmos_OrderCardSkillBean rather than sharing one instance.
        cardsStart.Add(new Gizmos_CardBean
        {
            id = -1,
            type = 3,
            skillType = 0,
            orderCardSkillBean = new Gizmos_OrderCardSkillBean {random1Ball = true}
        });
// Id -2, with the same payload as the other starting cards; the negative ids count down from -1 in
// list order.
cardsStart.Add(new Gizmos_CardBean
{
    id = -2,
    type = 3,
    skillType = 0,
    orderCardSkillBean = new Gizmos_OrderCardSkillBean {random1Ball = true}
});
cardsStart.Add(new Gizmos_CardBean
{
    id = -3,
    type = 3,
    skillType = 0,
    orderCardSkillBean = new Gizmos_OrderCardSkillBean {random1Ball = true}
});
// Last starting card, id -4; a fifth starting card would need an id such as -5 to stay unique and
// clear of the positive deck ids.
cardsStart.Add(new Gizmos_CardBean
{
    id = -4,
    type = 3,
    skillType = 0,
    orderCardSkillBean = new Gizmos_OrderCardSkillBean {random1Ball = true}
});
// 定义井的一级卡牌
cards1 = new List<Gizmos_CardBean>();
// First type 1 card. Its appendCardSkillBean sets addBallNum and addOrderNum to 1, and skillType 1
// marks that pairing. Type 1 covers ids 1 to 8, two per color: the first of each pair uses
// addOrderNum and the second uses addSearchNum.
cards1.Add(
    new Gizmos_CardBean
        {
            id = 1,
            level = 1,
            type = 1,
            color = 1,
            score = 1,
            payColor = 1,
            payNum = 1,
            skillType = 1,
            appendCardSkillBean = new Gizmos_AppendCardSkillBean {addBallNum = 1, addOrderNum = 1}
        }
);
// skillType 2 goes with the addSearchNum variant of the payload. Ids 2, 4, 6 and 8 all share it,
// just as ids 1, 3, 5 and 7 share skillType 1.
cards1.Add(
    new Gizmos_CardBean
        {
            id = 2,
            level = 1,
            type = 1,
            color = 1,
            score = 1,
            payColor = 1,
            payNum = 1,
            skillType = 2,
            appendCardSkillBean = new Gizmos_AppendCardSkillBean {addBallNum = 1, addSearchNum = 1}
        }
);
// Color 2 version of card 1. Color and payColor hold the same value on every deck card, so
// changing one without the other breaks that pattern.
cards1.Add(
    new Gizmos_CardBean
        {
            id = 3,
            level = 1,
            type = 1,
            color = 2,
            score = 1,
            payColor = 2,
            payNum = 1,
            skillType = 1,
            appendCardSkillBean = new Gizmos_AppendCardSkillBean {addBallNum = 1, addOrderNum = 1}
        }
);
cards1.Add(
    new Gizmos_CardBean
        {
            id = 4,
            level = 1,
            type = 1,
            color = 2,
            score = 1,
            payColor = 2,
            payNum = 1,
            skillType = 2,
            appendCardSkillBean = new Gizmos_AppendCardSkillBean {addBallNum = 1, addSearchNum = 1}
        }
);
// Cards 5 and 6 repeat the payloads of cards 1 and 2 for color 3 and keep skillTypes 1 and 2.
cards1.Add(
    new Gizmos_CardBean
        {
            id = 5,
            level = 1,
            type = 1,
            color = 3,
            score = 1,
            payColor = 3,
            payNum = 1,
            skillType = 1,
            appendCardSkillBean = new Gizmos_AppendCardSkillBean {addBallNum = 1, addOrderNum = 1}
        }
);
cards1.Add(
    new Gizmos_CardBean
        {
            id = 6,
            level = 1,
            type = 1,
            color = 3,
            score = 1,
            payColor = 3,
            payNum = 1,
            skillType = 2,
            appendCardSkillBean = new Gizmos_AppendCardSkillBean {addBallNum = 1, addSearchNum = 1}
        }
);
// The color 4 pair closes the type 1 block; the order-then-search alternation holds for all four
// colors.
cards1.Add(
    new Gizmos_CardBean
        {
            id = 7,
            level = 1,
            type = 1,
            color = 4,
            score = 1,
            payColor = 4,
            payNum = 1,
            skillType = 1,
            appendCardSkillBean = new Gizmos_AppendCardSkillBean {addBallNum = 1, addOrderNum = 1}
        }
);
cards1.Add(
    new Gizmos_CardBean
        {
            id = 8,
            level = 1,
            type = 1,
            color = 4,
            score = 1,
            payColor = 4,
            payNum = 1,
            skillType = 2,
            appendCardSkillBean = new Gizmos_AppendCardSkillBean {addBallNum = 1, addSearchNum = 1}
        }
);
// Type 2 block, ids 9 to 16. Each exchangeList holds one Gizmos_ExchangeBallBean with fromNum 1
// and toNum 1 into toColor 5. This card is color 1 and exchanges from color 3. In every exchange
// entry in the data, fromColor differs from the card's own color.
cards1.Add(
    new Gizmos_CardBean
        {
            id = 9,
            level = 1,
            type = 2,
            color = 1,
            score = 1,
            payColor = 1,
            payNum = 1,
            skillType = 3,
            exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean
                {
                    exchangeList = new List<Gizmos_ExchangeBallBean>
                        {new Gizmos_ExchangeBallBean {fromColor = 3, fromNum = 1, toColor = 5, toNum = 1}}
                }
        }
);
// skillType 4 marks the fromColor 4 exchange, so cards 10 and 12 share it, while cards 9 and 11
// share skillType 3 for fromColor 3.
cards1.Add(
    new Gizmos_CardBean
        {
            id = 10,
            level = 1,
            type = 2,
            color = 1,
            score = 1,
            payColor = 1,
            payNum = 1,
            skillType = 4,
            exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean
                {
                    exchangeList = new List<Gizmos_ExchangeBallBean>
                        {new Gizmos_ExchangeBallBean {fromColor = 4, fromNum = 1, toColor = 5, toNum = 1}}
                }
        }
);
// Same exchange and skillType as card 9, on a color 2 card; colors 1 and 2 both exchange from
// colors 3 and 4.
cards1.Add(
    new Gizmos_CardBean
        {
            id = 11,
            level = 1,
            type = 2,
            color = 2,
            score = 1,
            payColor = 2,
            payNum = 1,
            skillType = 3,
            exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean
                {
                    exchangeList = new List<Gizmos_ExchangeBallBean>
                        {new Gizmos_ExchangeBallBean {fromColor = 3, fromNum = 1, toColor = 5, toNum = 1}}
                }
        }
);
cards1.Add(
    new Gizmos_CardBean
        {
            id = 12,
            level = 1,
            type = 2,
            color = 2,
            score = 1,
            payColor = 2,
            payNum = 1,
            skillType = 4,
            exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean
                {
                    exchangeList = new List<Gizmos_ExchangeBallBean>
                        {new Gizmos_ExchangeBallBean {fromColor = 4, fromNum = 1, toColor = 5, toNum = 1}}
                }
        }
);
// Colors 3 and 4 mirror the earlier cards and exchange from color 1 (skillType 5) and color 2
// (skillType 6). As a result, each fromColor 1 to 4 appears on exactly two level-1 cards.
cards1.Add(
    new Gizmos_CardBean
        {
            id = 13,
            level = 1,
            type = 2,
            color = 3,
            score = 1,
            payColor = 3,
            payNum = 1,
            skillType = 5,
            exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean
                {
                    exchangeList = new List<Gizmos_ExchangeBallBean>
                        {new Gizmos_ExchangeBallBean {fromColor = 1, fromNum = 1, toColor = 5, toNum = 1}}
                }
        }
);
cards1.Add(
    new Gizmos_CardBean
        {
            id = 14,
            level = 1,
            type = 2,
            color = 3,
            score = 1,
            payColor = 3,
            payNum = 1,
            skillType = 6,
            exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean
                {
                    exchangeList = new List<Gizmos_ExchangeBallBean>
                        {new Gizmos_ExchangeBallBean {fromColor = 2, fromNum = 1, toColor = 5, toNum = 1}}
                }
        }
);
// Card 15 repeats card 13's fromColor 1 exchange and skillType 5 for color 4.
cards1.Add(
    new Gizmos_CardBean
        {
            id = 15,
            level = 1,
            type = 2,
            color = 4,
            score = 1,
            payColor = 4,
            payNum = 1,
            skillType = 5,
            exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean
                {
                    exchangeList = new List<Gizmos_ExchangeBallBean>
                        {new Gizmos_ExchangeBallBean {fromColor = 1, fromNum = 1, toColor = 5, toNum = 1}}
                }
        }
);
cards1.Add(
    new Gizmos_CardBean
        {
            id = 16,
            level = 1,
            type = 2,
            color = 4,
            score = 1,
            payColor = 4,
            payNum = 1,
            skillType = 6,
            exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean
                {
                    exchangeList = new List<Gizmos_ExchangeBallBean>
                        {new Gizmos_ExchangeBallBean {fromColor = 2, fromNum = 1, toColor = 5, toNum = 1}}
                }
        }
);
// Type 3 block, ids 17 to 20, one per color, all skillType 7 with choose1Ball set on a new
// orderCardSkillBean. Unlike the starting cards, these carry a level, cost and score.
cards1.Add(
    new Gizmos_CardBean
        {
            id = 17,
            level = 1,
            type = 3,
            color = 1,
            score = 1,
            payColor = 1,
            payNum = 1,
            skillType = 7,
            orderCardSkillBean = new Gizmos_OrderCardSkillBean {choose1Ball = true}
        }
);
cards1.Add(
    new Gizmos_CardBean
        {
            id = 18,
            level = 1,
            type = 3,
            color = 2,
            score = 1,
            payColor = 2,
            payNum = 1,
            skillType = 7,
            orderCardSkillBean = new Gizmos_OrderCardSkillBean {choose1Ball = true}
        }
);
cards1.Add(
    new Gizmos_CardBean
        {
            id = 19,
            level = 1,
            type = 3,
            color = 3,
            score = 1,
            payColor = 3,
            payNum = 1,
            skillType = 7,
            orderCardSkillBean = new Gizmos_OrderCardSkillBean {choose1Ball = true}
        }
);
cards1.Add(
    new Gizmos_CardBean
        {
            id = 20,
            level = 1,
            type = 3,
            color = 4,
            score = 1,
            payColor = 4,
            payNum = 1,
            skillType = 7,
            orderCardSkillBean = new Gizmos_OrderCardSkillBean {choose1Ball = true}
        }
);
// Type 4 block, ids 21 to 28. The payload is a plain int list rather than a bean, here with one
// color. The listed color never equals the card's color, and each color 1 to 4 is listed on
// exactly two cards. skillType tracks the listed color: 8 for {2}, 9 for {3}, 10 for {4}, 11 for
// {1}.
cards1.Add(
    new Gizmos_CardBean
        {
            id = 21,
            level = 1,
            type = 4,
            color = 1,
            score = 1,
            payColor = 1,
            payNum = 1,
            skillType = 8,
            chooseBallSkillToRandomColors = new List<int> {2}
        }
);
cards1.Add(
    new Gizmos_CardBean
        {
            id = 22,
            level = 1,
            type = 4,
            color = 1,
            score = 1,
            payColor = 1,
            payNum = 1,
            skillType = 9,
            chooseBallSkillToRandomColors = new List<int> {3}
        }
);
cards1.Add(
    new Gizmos_CardBean
        {
            id = 23,
            level = 1,
            type = 4,
            color = 2,
            score = 1,
            payColor = 2,
            payNum = 1,
            skillType = 10,
            chooseBallSkillToRandomColors = new List<int> {4}
        }
);
// Card 24 lists {1} and so takes skillType 11; card 26 repeats both for color 3.
cards1.Add(
    new Gizmos_CardBean
        {
            id = 24,
            level = 1,
            type = 4,
            color = 2,
            score = 1,
            payColor = 2,
            payNum = 1,
            skillType = 11,
            chooseBallSkillToRandomColors = new List<int> {1}
        }
);
// Color 3 reuses skillTypes 10 and 11 from the color 2 cards because it lists the same colors, {4}
// and {1}.
cards1.Add(
    new Gizmos_CardBean
        {
            id = 25,
            level = 1,
            type = 4,
            color = 3,
            score = 1,
            payColor = 3,
            payNum = 1,
            skillType = 10,
            chooseBallSkillToRandomColors = new List<int> {4}
        }
);
cards1.Add(
    new Gizmos_CardBean
        {
            id = 26,
            level = 1,
            type = 4,
            color = 3,
            score = 1,
            payColor = 3,
            payNum = 1,
            skillType = 11,
            chooseBallSkillToRandomColors = new List<int> {1}
        }
);
// Color 4 reuses skillTypes 8 and 9 from the color 1 cards for the same listed colors, {2} and
// {3}.
cards1.Add(
    new Gizmos_CardBean
        {
            id = 27,
            level = 1,
            type = 4,
            color = 4,
            score = 1,
            payColor = 4,
            payNum = 1,
            skillType = 8,
            chooseBallSkillToRandomColors = new List<int> {2}
        }
);
cards1.Add(
    new Gizmos_CardBean
        {
            id = 28,
            level = 1,
            type = 4,
            color = 4,
            score = 1,
            payColor = 4,
            payNum = 1,
            skillType = 9,
            chooseBallSkillToRandomColors = new List<int> {3}
        }
);
// Type 5 block, ids 29 to 36. Each card sets a single flag on its buildCardSkillBean, and no two
// flags match, so each card has its own skillType from 12 to 19. Every color pairs one
// ...ChooseBall flag with one ...Add1Score flag. Across the block, each of the four flag colors
// appears once in each form.
cards1.Add(
    new Gizmos_CardBean
        {
            id = 29,
            level = 1,
            type = 5,
            color = 1,
            score = 1,
            payColor = 1,
            payNum = 1,
            skillType = 12,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean {blueChooseBall = true}
        }
);
// The Add1Score half of color 1's pair. Flags not named in the initializer keep whatever value
// Gizmos_BuildCardSkillBean gives them.
cards1.Add(
    new Gizmos_CardBean
        {
            id = 30,
            level = 1,
            type = 5,
            color = 1,
            score = 1,
            payColor = 1,
            payNum = 1,
            skillType = 13,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean {redAdd1Score = true}
        }
);
cards1.Add(
    new Gizmos_CardBean
        {
            id = 31,
            level = 1,
            type = 5,
            color = 2,
            score = 1,
            payColor = 2,
            payNum = 1,
            skillType = 14,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean {yellowChooseBall = true}
        }
);
// Color 2 pairs yellowChooseBall with blackAdd1Score, and color 4 later reverses the two colors.
cards1.Add(
    new Gizmos_CardBean
        {
            id = 32,
            level = 1,
            type = 5,
            color = 2,
            score = 1,
            payColor = 2,
            payNum = 1,
            skillType = 15,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean {blackAdd1Score = true}
        }
);
cards1.Add(
    new Gizmos_CardBean
        {
            id = 33,
            level = 1,
            type = 5,
            color = 3,
            score = 1,
            payColor = 3,
            payNum = 1,
            skillType = 16,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean {redChooseBall = true}
        }
);
cards1.Add(
    new Gizmos_CardBean
        {
            id = 34,
            level = 1,
            type = 5,
            color = 3,
            score = 1,
            payColor = 3,
            payNum = 1,
            skillType = 17,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean {blueAdd1Score = true}
        }
);
// Cards 35 and 36 complete colors 1 to 4 at nine level-1 cards each.
cards1.Add(
    new Gizmos_CardBean
        {
            id = 35,
            level = 1,
            type = 5,
            color = 4,
            score = 1,
            payColor = 4,
            payNum = 1,
            skillType = 18,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean {blackChooseBall = true}
        }
);
cards1.Add(
    new Gizmos_CardBean
        {
            id = 36,
            level = 1,
            type = 5,
            color = 4,
            score = 1,
            payColor = 4,
            payNum = 1,
            skillType = 19,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean {yellowAdd1Score = true}
        }
);
// 二级牌库
cards2 = new List<Gizmos_CardBean>();
// Level-2 type 1 cards, ids 37 to 40, one per color. All are skillType 20 with three counters in
// one appendCardSkillBean: addBallNum 2, addOrderNum 1 and addSearchNum 2. Each costs 3 of its own
// color and scores 3.
cards2.Add(
    new Gizmos_CardBean
        {
            id = 37,
            level = 2,
            type = 1,
            color = 1,
            score = 3,
            payColor = 1,
            payNum = 3,
            skillType = 20,
            appendCardSkillBean = new Gizmos_AppendCardSkillBean
                {addBallNum = 2, addOrderNum = 1, addSearchNum = 2}
        }
);
cards2.Add(
    new Gizmos_CardBean
        {
            id = 38,
            level = 2,
            type = 1,
            color = 2,
            score = 3,
            payColor = 2,
            payNum = 3,
            skillType = 20,
            appendCardSkillBean = new Gizmos_AppendCardSkillBean
                {addBallNum = 2, addOrderNum = 1, addSearchNum = 2}
        }
);
cards2.Add(
    new Gizmos_CardBean
        {
            id = 39,
            level = 2,
            type = 1,
            color = 3,
            score = 3,
            payColor = 3,
            payNum = 3,
            skillType = 20,
            appendCardSkillBean = new Gizmos_AppendCardSkillBean
                {addBallNum = 2, addOrderNum = 1, addSearchNum = 2}
        }
);
// Card 40 closes the type 1 block with the same skillType 20 payload for color 4.
cards2.Add(
    new Gizmos_CardBean
        {
            id = 40,
            level = 2,
            type = 1,
            color = 4,
            score = 3,
            payColor = 4,
            payNum = 3,
            skillType = 20,
            appendCardSkillBean = new Gizmos_AppendCardSkillBean
                {addBallNum = 2, addOrderNum = 1, addSearchNum = 2}
        }
);
// Type 2 block, ids 41 to 52, three per color. The cheaper card of each color (score and payNum 2)
// exchanges fromNum 2 into toColor 5 at toNum 2, where level 1 exchanged 1 for 1.
cards2.Add(
    new Gizmos_CardBean
        {
            id = 41,
            level = 2,
            type = 2,
            color = 1,
            score = 2,
            payColor = 1,
            payNum = 2,
            skillType = 21,
            exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean
                {
                    exchangeList = new List<Gizmos_ExchangeBallBean>
                        {new Gizmos_ExchangeBallBean {fromColor = 2, fromNum = 2, toColor = 5, toNum = 2}}
                }
        }
);
// The two cost 3 cards of each color keep toColor equal to fromColor and double the count, from
// fromNum 1 to toNum 2. skillType 22 marks fromColor 3 and skillType 23 marks fromColor 4; cards
// 45 and 46 reuse both.
cards2.Add(
    new Gizmos_CardBean
        {
            id = 42,
            level = 2,
            type = 2,
            color = 1,
            score = 3,
            payColor = 1,
            payNum = 3,
            skillType = 22,
            exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean
                {
                    exchangeList = new List<Gizmos_ExchangeBallBean>
                        {new Gizmos_ExchangeBallBean {fromColor = 3, fromNum = 1, toColor = 3, toNum = 2}}
                }
        }
);
cards2.Add(
    new Gizmos_CardBean
        {
            id = 43,
            level = 2,
            type = 2,
            color = 1,
            score = 3,
            payColor = 1,
            payNum = 3,
            skillType = 23,
            exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean
                {
                    exchangeList = new List<Gizmos_ExchangeBallBean>
                        {new Gizmos_ExchangeBallBean {fromColor = 4, fromNum = 1, toColor = 4, toNum = 2}}
                }
        }
);
// Color 2's cost 2 exchange takes fromColor 1. Across ids 41, 44, 47 and 50, each fromColor 1 to 4
// appears once, each with its own skillType (21, 24, 25, 28).
cards2.Add(
    new Gizmos_CardBean
        {
            id = 44,
            level = 2,
            type = 2,
            color = 2,
            score = 2,
            payColor = 2,
            payNum = 2,
            skillType = 24,
            exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean
                {
                    exchangeList = new List<Gizmos_ExchangeBallBean>
                        {new Gizmos_ExchangeBallBean {fromColor = 1, fromNum = 2, toColor = 5, toNum = 2}}
                }
        }
);
cards2.Add(
    new Gizmos_CardBean
        {
            id = 45,
            level = 2,
            type = 2,
            color = 2,
            score = 3,
            payColor = 2,
            payNum = 3,
            skillType = 22,
            exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean
                {
                    exchangeList = new List<Gizmos_ExchangeBallBean>
                        {new Gizmos_ExchangeBallBean {fromColor = 3, fromNum = 1, toColor = 3, toNum = 2}}
                }
        }
);
cards2.Add(
    new Gizmos_CardBean
        {
            id = 46,
            level = 2,
            type = 2,
            color = 2,
            score = 3,
            payColor = 2,
            payNum = 3,
            skillType = 23,
            exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean
                {
                    exchangeList = new List<Gizmos_ExchangeBallBean>
                        {new Gizmos_ExchangeBallBean {fromColor = 4, fromNum = 1, toColor = 4, toNum = 2}}
                }
        }
);
cards2.Add(
    new Gizmos_CardBean
        {
            id = 47,
            level = 2,
            type = 2,
            color = 3,
            score = 2,
            payColor = 3,
            payNum = 2,
            skillType = 25,
            exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean
                {
                    exchangeList = new List<Gizmos_ExchangeBallBean>
                        {new Gizmos_ExchangeBallBean {fromColor = 4, fromNum = 2, toColor = 5, toNum = 2}}
                }
        }
);
// Colors 3 and 4 double from colors 2 (skillType 26) and 1 (skillType 27). So each of colors 1 to
// 4 is the doubled color on exactly two cards.
cards2.Add(
    new Gizmos_CardBean
        {
            id = 48,
            level = 2,
            type = 2,
            color = 3,
            score = 3,
            payColor = 3,
            payNum = 3,
            skillType = 26,
            exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean
                {
                    exchangeList = new List<Gizmos_ExchangeBallBean>
                        {new Gizmos_ExchangeBallBean {fromColor = 2, fromNum = 1, toColor = 2, toNum = 2}}
                }
        }
);
cards2.Add(
    new Gizmos_CardBean
        {
            id = 49,
            level = 2,
            type = 2,
            color = 3,
            score = 3,
            payColor = 3,
            payNum = 3,
            skillType = 27,
            exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean
                {
                    exchangeList = new List<Gizmos_ExchangeBallBean>
                        {new Gizmos_ExchangeBallBean {fromColor = 1, fromNum = 1, toColor = 1, toNum = 2}}
                }
        }
);
// Card 50 is the last cost 2 exchange and takes fromColor 3, the one fromColor not yet used by ids
// 41, 44 and 47.
cards2.Add(
    new Gizmos_CardBean
        {
            id = 50,
            level = 2,
            type = 2,
            color = 4,
            score = 2,
            payColor = 4,
            payNum = 2,
            skillType = 28,
            exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean
                {
                    exchangeList = new List<Gizmos_ExchangeBallBean>
                        {new Gizmos_ExchangeBallBean {fromColor = 3, fromNum = 2, toColor = 5, toNum = 2}}
                }
        }
);
cards2.Add(
    new Gizmos_CardBean
        {
            id = 51,
            level = 2,
            type = 2,
            color = 4,
            score = 3,
            payColor = 4,
            payNum = 3,
            skillType = 26,
            exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean
                {
                    exchangeList = new List<Gizmos_ExchangeBallBean>
                        {new Gizmos_ExchangeBallBean {fromColor = 2, fromNum = 1, toColor = 2, toNum = 2}}
                }
        }
);
cards2.Add(
    new Gizmos_CardBean
        {
            id = 52,
            level = 2,
            type = 2,
            color = 4,
            score = 3,
            payColor = 4,
            payNum = 3,
            skillType = 27,
            exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean
                {
                    exchangeList = new List<Gizmos_ExchangeBallBean>
                        {new Gizmos_ExchangeBallBean {fromColor = 1, fromNum = 1, toColor = 1, toNum = 2}}
                }
        }
);
// Level-2 type 4 cards, ids 53 to 56, list two colors instead of one, neither equal to the card's
// own color. Each has a skillType of its own, from 29 to 32. Entries stay in the order written,
// for example {3, 1} on card 54.
cards2.Add(
    new Gizmos_CardBean
        {
            id = 53,
            level = 2,
            type = 4,
            color = 1,
            score = 2,
            payColor = 1,
            payNum = 2,
            skillType = 29,
            chooseBallSkillToRandomColors = new List<int> {3, 4}
        }
);
cards2.Add(
    new Gizmos_CardBean
        {
            id = 54,
            level = 2,
            type = 4,
            color = 2,
            score = 2,
            payColor = 2,
            payNum = 2,
            skillType = 30,
            chooseBallSkillToRandomColors = new List<int> {3, 1}
        }
);
cards2.Add(
    new Gizmos_CardBean
        {
            id = 55,
            level = 2,
            type = 4,
            color = 3,
            score = 2,
            payColor = 3,
            payNum = 2,
            skillType = 31,
            chooseBallSkillToRandomColors = new List<int> {4, 2}
        }
);
cards2.Add(
    new Gizmos_CardBean
        {
            id = 56,
            level = 2,
            type = 4,
            color = 4,
            score = 2,
            payColor = 4,
            payNum = 2,
            skillType = 32,
            chooseBallSkillToRandomColors = new List<int> {2, 1}
        }
);
// Type 5 block, ids 57 to 72, four per color. Each color has two cost 2 cards setting two
// ...ChooseBall flags, one cost 3 card setting two ...Add1Score flags, and one cost 3 card setting
// buildOrderCardChoose2Ball.
cards2.Add(
    new Gizmos_CardBean
        {
            id = 57,
            level = 2,
            type = 5,
            color = 1,
            score = 2,
            payColor = 1,
            payNum = 2,
            skillType = 33,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean {redChooseBall = true, blueChooseBall = true}
        }
);
cards2.Add(
    new Gizmos_CardBean
        {
            id = 58,
            level = 2,
            type = 5,
            color = 1,
            score = 2,
            payColor = 1,
            payNum = 2,
            skillType = 34,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean {yellowChooseBall = true, redChooseBall = true}
        }
);
cards2.Add(
    new Gizmos_CardBean
        {
            id = 59,
            level = 2,
            type = 5,
            color = 1,
            score = 3,
            payColor = 1,
            payNum = 3,
            skillType = 35,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean
                {blueAdd1Score = true, yellowAdd1Score = true}
        }
);
// buildOrderCardChoose2Ball appears on one card per color (ids 60, 64, 68 and 72), all under
// skillType 36.
cards2.Add(
    new Gizmos_CardBean
        {
            id = 60,
            level = 2,
            type = 5,
            color = 1,
            score = 3,
            payColor = 1,
            payNum = 3,
            skillType = 36,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean {buildOrderCardChoose2Ball = true}
        }
);
cards2.Add(
    new Gizmos_CardBean
        {
            id = 61,
            level = 2,
            type = 5,
            color = 2,
            score = 2,
            payColor = 2,
            payNum = 2,
            skillType = 37,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean
                {yellowChooseBall = true, blackChooseBall = true}
        }
);
// Sets the same flag pair as card 58, so it reuses skillType 34 rather than taking a new number.
// The order of the flags inside the initializer has no effect, since each one only assigns a
// field.
cards2.Add(
    new Gizmos_CardBean
        {
            id = 62,
            level = 2,
            type = 5,
            color = 2,
            score = 2,
            payColor = 2,
            payNum = 2,
            skillType = 34,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean {yellowChooseBall = true, redChooseBall = true}
        }
);
cards2.Add(
    new Gizmos_CardBean
        {
            id = 63,
            level = 2,
            type = 5,
            color = 2,
            score = 3,
            payColor = 2,
            payNum = 3,
            skillType = 38,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean
                {blackAdd1Score = true, redAdd1Score = true}
        }
);
// Color 2's buildOrderCardChoose2Ball card, matching cards 60, 68 and 72 in cost, score and
// skillType.
cards2.Add(
    new Gizmos_CardBean
        {
            id = 64,
            level = 2,
            type = 5,
            color = 2,
            score = 3,
            payColor = 2,
            payNum = 3,
            skillType = 36,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean {buildOrderCardChoose2Ball = true}
        }
);
cards2.Add(
    new Gizmos_CardBean
        {
            id = 65,
            level = 2,
            type = 5,
            color = 3,
            score = 2,
            payColor = 3,
            payNum = 2,
            skillType = 39,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean
                {blackChooseBall = true, redChooseBall = true}
        }
);
// Shares skillType 40 with card 69, which sets the same blueChooseBall and blackChooseBall pair.
cards2.Add(
    new Gizmos_CardBean
        {
            id = 66,
            level = 2,
            type = 5,
            color = 3,
            score = 2,
            payColor = 3,
            payNum = 2,
            skillType = 40,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean
                {blueChooseBall = true, blackChooseBall = true}
        }
);
cards2.Add(
    new Gizmos_CardBean
        {
            id = 67,
            level = 2,
            type = 5,
            color = 3,
            score = 3,
            payColor = 3,
            payNum = 3,
            skillType = 41,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean
                {redAdd1Score = true, blueAdd1Score = true}
        }
);
cards2.Add(
    new Gizmos_CardBean
        {
            id = 68,
            level = 2,
            type = 5,
            color = 3,
            score = 3,
            payColor = 3,
            payNum = 3,
            skillType = 36,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean {buildOrderCardChoose2Ball = true}
        }
);
cards2.Add(
    new Gizmos_CardBean
        {
            id = 69,
            level = 2,
            type = 5,
            color = 4,
            score = 2,
            payColor = 4,
            payNum = 2,
            skillType = 40,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean
                {blueChooseBall = true, blackChooseBall = true}
        }
);
cards2.Add(
    new Gizmos_CardBean
        {
            id = 70,
            level = 2,
            type = 5,
            color = 4,
            score = 2,
            payColor = 4,
            payNum = 2,
            skillType = 42,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean
                {blueChooseBall = true, yellowChooseBall = true}
        }
);
cards2.Add(
    new Gizmos_CardBean
        {
            id = 71,
            level = 2,
            type = 5,
            color = 4,
            score = 3,
            payColor = 4,
            payNum = 3,
            skillType = 43,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean
                {yellowAdd1Score = true, blackAdd1Score = true}
        }
);
// Last level-2 card. The ChooseBall pairs in this block use skillTypes 33, 34, 37, 39, 40 and 42,
// and the Add1Score pairs use 35, 38, 41 and 43.
cards2.Add(
    new Gizmos_CardBean
        {
            id = 72,
            level = 2,
            type = 5,
            color = 4,
            score = 3,
            payColor = 4,
            payNum = 3,
            skillType = 36,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean {buildOrderCardChoose2Ball = true}
        }
);
// 三级牌库
cards3 = new List<Gizmos_CardBean>();
// Level-3 type 1 block, ids 73 to 87. Most of these set a single boolean on appendCardSkillBean
// instead of counters. Card 73 costs 6, scores 6 and sets buildSearchCardMinus1Ball, sharing
// skillType 44 with card 80.
cards3.Add(
    new Gizmos_CardBean
        {
            id = 73,
            level = 3,
            type = 1,
            color = 1,
            score = 6,
            payColor = 1,
            payNum = 6,
            skillType = 44,
            appendCardSkillBean = new Gizmos_AppendCardSkillBean {buildSearchCardMinus1Ball = true}
        }
);
// First of four cards whose score exceeds payNum, here score 8 for payNum 4. The others are 77, 81
// and 83. Each of the four sets either forbidSearch under skillType 45 or forbidOrder under
// skillType 48.
cards3.Add(
    new Gizmos_CardBean
        {
            id = 74,
            level = 3,
            type = 1,
            color = 1,
            score = 8,
            payColor = 1,
            payNum = 4,
            skillType = 45,
            appendCardSkillBean = new Gizmos_AppendCardSkillBean {forbidSearch = true}
        }
);
// Sets addBallNum 4 alone under skillType 46, repeated on card 78; this cost 4 card scores 4.
cards3.Add(
    new Gizmos_CardBean
        {
            id = 75,
            level = 3,
            type = 1,
            color = 1,
            score = 4,
            payColor = 1,
            payNum = 4,
            skillType = 46,
            appendCardSkillBean = new Gizmos_AppendCardSkillBean {addBallNum = 4}
        }
);
cards3.Add(
    new Gizmos_CardBean
        {
            id = 76,
            level = 3,
            type = 1,
            color = 2,
            score = 6,
            payColor = 2,
            payNum = 6,
            skillType = 47,
            appendCardSkillBean = new Gizmos_AppendCardSkillBean {buildOrderCardMinus1Ball = true}
        }
);
// Color 2 counterpart of card 74, swapping forbidSearch for forbidOrder and skillType 45 for 48.
cards3.Add(
    new Gizmos_CardBean
        {
            id = 77,
            level = 3,
            type = 1,
            color = 2,
            score = 8,
            payColor = 2,
            payNum = 4,
            skillType = 48,
            appendCardSkillBean = new Gizmos_AppendCardSkillBean {forbidOrder = true}
        }
);
cards3.Add(
    new Gizmos_CardBean
        {
            id = 78,
            level = 3,
            type = 1,
            color = 2,
            score = 4,
            payColor = 2,
            payNum = 4,
            skillType = 46,
            appendCardSkillBean = new Gizmos_AppendCardSkillBean {addBallNum = 4}
        }
);
// Sets buildCard2Minus1Ball on the append payload under skillType 49. Card 102 reuses skillType 49
// for a flag of the same name on buildCardSkillBean, the only skillType that spans two payload
// kinds.
cards3.Add(
    new Gizmos_CardBean
        {
            id = 79,
            level = 3,
            type = 1,
            color = 2,
            score = 5,
            payColor = 2,
            payNum = 5,
            skillType = 49,
            appendCardSkillBean = new Gizmos_AppendCardSkillBean {buildCard2Minus1Ball = true}
        }
);
cards3.Add(
    new Gizmos_CardBean
        {
            id = 80,
            level = 3,
            type = 1,
            color = 3,
            score = 6,
            payColor = 3,
            payNum = 6,
            skillType = 44,
            appendCardSkillBean = new Gizmos_AppendCardSkillBean {buildSearchCardMinus1Ball = true}
        }
);
// Color 3 repeat of card 74: same score 8, payNum 4 and forbidSearch under skillType 45.
cards3.Add(
    new Gizmos_CardBean
        {
            id = 81,
            level = 3,
            type = 1,
            color = 3,
            score = 8,
            payColor = 3,
            payNum = 4,
            skillType = 45,
            appendCardSkillBean = new Gizmos_AppendCardSkillBean {forbidSearch = true}
        }
);
cards3.Add(
    new Gizmos_CardBean
        {
            id = 82,
            level = 3,
            type = 1,
            color = 4,
            score = 6,
            payColor = 4,
            payNum = 6,
            skillType = 47,
            appendCardSkillBean = new Gizmos_AppendCardSkillBean {buildOrderCardMinus1Ball = true}
        }
);
cards3.Add(
    new Gizmos_CardBean
        {
            id = 83,
            level = 3,
            type = 1,
            color = 4,
            score = 8,
            payColor = 4,
            payNum = 4,
            skillType = 48,
            appendCardSkillBean = new Gizmos_AppendCardSkillBean {forbidOrder = true}
        }
);
// Ids 84 to 87 are the only color 5 cards and the only deck cards with no score assigned, so score
// keeps whatever default Gizmos_CardBean gives it. They cost 7 of color 5, the highest payNum in
// the data. They pair up by effect, with skillType 50 for addScoreEqualScoreCardsNum on cards 84
// and 85.
cards3.Add(
    new Gizmos_CardBean
        {
            id = 84,
            level = 3,
            type = 1,
            color = 5,
            payColor = 5,
            payNum = 7,
            skillType = 50,
            appendCardSkillBean = new Gizmos_AppendCardSkillBean {addScoreEqualScoreCardsNum = true}
        }
);
cards3.Add(
    new Gizmos_CardBean
        {
            id = 85,
            level = 3,
            type = 1,
            color = 5,
            payColor = 5,
            payNum = 7,
            skillType = 50,
            appendCardSkillBean = new Gizmos_AppendCardSkillBean {addScoreEqualScoreCardsNum = true}
        }
);
// skillType 51 marks addScoreEqualBalls, set on this card and on card 87.
cards3.Add(
    new Gizmos_CardBean
        {
            id = 86,
            level = 3,
            type = 1,
            color = 5,
            payColor = 5,
            payNum = 7,
            skillType = 51,
            appendCardSkillBean = new Gizmos_AppendCardSkillBean {addScoreEqualBalls = true}
        }
);
cards3.Add(
    new Gizmos_CardBean
        {
            id = 87,
            level = 3,
            type = 1,
            color = 5,
            payColor = 5,
            payNum = 7,
            skillType = 51,
            appendCardSkillBean = new Gizmos_AppendCardSkillBean {addScoreEqualBalls = true}
        }
);
// Level-3 exchange cards can hold several Gizmos_ExchangeBallBean entries. This one has two
// same-color doublings, from colors 2 and 3, each fromNum 1 to toNum 2. Each entry is a separate
// object, so changing one leaves the other as it is.
cards3.Add(
    new Gizmos_CardBean
        {
            id = 88,
            level = 3,
            type = 2,
            color = 1,
            score = 5,
            payColor = 1,
            payNum = 5,
            skillType = 52,
            exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean
                {
                    exchangeList = new List<Gizmos_ExchangeBallBean>
                        {
                            new Gizmos_ExchangeBallBean {fromColor = 2, fromNum = 1, toColor = 2, toNum = 2},
                            new Gizmos_ExchangeBallBean {fromColor = 3, fromNum = 1, toColor = 3, toNum = 2}
                        }
                }
        }
);
// Mirrors card 88 for colors 1 and 4, under its own skillType 53.
cards3.Add(
    new Gizmos_CardBean
        {
            id = 89,
            level = 3,
            type = 2,
            color = 2,
            score = 5,
            payColor = 2,
            payNum = 5,
            skillType = 53,
            exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean
                {
                    exchangeList = new List<Gizmos_ExchangeBallBean>
                        {
                            new Gizmos_ExchangeBallBean {fromColor = 1, fromNum = 1, toColor = 1, toNum = 2},
                            new Gizmos_ExchangeBallBean {fromColor = 4, fromNum = 1, toColor = 4, toNum = 2}
                        }
                }
        }
);
// The only exchange with fromColor 5: fromNum 1 to toNum 1, both in color 5. Cards 90 and 91 share
// it as skillType 54 and both cost 4.
cards3.Add(
    new Gizmos_CardBean
        {
            id = 90,
            level = 3,
            type = 2,
            color = 3,
            score = 4,
            payColor = 3,
            payNum = 4,
            skillType = 54,
            exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean
                {
                    exchangeList = new List<Gizmos_ExchangeBallBean>
                        {
                            new Gizmos_ExchangeBallBean {fromColor = 5, fromNum = 1, toColor = 5, toNum = 1}
                        }
                }
        }
);
cards3.Add(
    new Gizmos_CardBean
        {
            id = 91,
            level = 3,
            type = 2,
            color = 4,
            score = 4,
            payColor = 4,
            payNum = 4,
            skillType = 54,
            exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean
                {
                    exchangeList = new List<Gizmos_ExchangeBallBean>
                        {
                            new Gizmos_ExchangeBallBean {fromColor = 5, fromNum = 1, toColor = 5, toNum = 1}
                        }
                }
        }
);
// Level-3 type 3 block, ids 92 to 95, one per color, all costing and scoring 4. Colors 1 and 4 set
// add1Score (skillType 55), and colors 2 and 3 set random3Ball (skillType 56).
cards3.Add(
    new Gizmos_CardBean
        {
            id = 92,
            level = 3,
            type = 3,
            color = 1,
            score = 4,
            payColor = 1,
            payNum = 4,
            skillType = 55,
            orderCardSkillBean = new Gizmos_OrderCardSkillBean {add1Score = true}
        }
);
// Card 93 and card 94 carry random3Ball under skillType 56.
cards3.Add(
    new Gizmos_CardBean
        {
            id = 93,
            level = 3,
            type = 3,
            color = 2,
            score = 4,
            payColor = 2,
            payNum = 4,
            skillType = 56,
            orderCardSkillBean = new Gizmos_OrderCardSkillBean {random3Ball = true}
        }
);
cards3.Add(
    new Gizmos_CardBean
        {
            id = 94,
            level = 3,
            type = 3,
            color = 3,
            score = 4,
            payColor = 3,
            payNum = 4,
            skillType = 56,
            orderCardSkillBean = new Gizmos_OrderCardSkillBean {random3Ball = true}
        }
);
cards3.Add(
    new Gizmos_CardBean
        {
            id = 95,
            level = 3,
            type = 3,
            color = 4,
            score = 4,
            payColor = 4,
            payNum = 4,
            skillType = 55,
            orderCardSkillBean = new Gizmos_OrderCardSkillBean {add1Score = true}
        }
);
// Level-3 type 5 block, ids 96 to 108. buildCard2Choose2Ball here appears again on card 105, both
// under skillType 57 and both costing 6.
cards3.Add(
    new Gizmos_CardBean
        {
            id = 96,
            level = 3,
            type = 5,
            color = 1,
            score = 6,
            payColor = 1,
            payNum = 6,
            skillType = 57,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean {buildCard2Choose2Ball = true}
        }
);
// Sets the Add2Score pair for red and blue under skillType 58; card 106 pairs yellow and black
// under skillType 65.
cards3.Add(
    new Gizmos_CardBean
        {
            id = 97,
            level = 3,
            type = 5,
            color = 1,
            score = 5,
            payColor = 1,
            payNum = 5,
            skillType = 58,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean
                {redAdd2Score = true, blueAdd2Score = true}
        }
);
cards3.Add(
    new Gizmos_CardBean
        {
            id = 98,
            level = 3,
            type = 5,
            color = 1,
            score = 5,
            payColor = 1,
            payNum = 5,
            skillType = 59,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean
                {blueAppendOrder = true, yellowAppendOrder = true}
        }
);
// Cards 99 and 103 each set two ...AppendFreeBuyBuildLevel1Card flags, covering four color names
// between them, with skillTypes 60 and 63; both cost 6.
cards3.Add(
    new Gizmos_CardBean
        {
            id = 99,
            level = 3,
            type = 5,
            color = 2,
            score = 6,
            payColor = 2,
            payNum = 6,
            skillType = 60,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean
                {
                    yellowAppendFreeBuyBuildLevel1Card = true,
                    redAppendFreeBuyBuildLevel1Card = true
                }
        }
);
cards3.Add(
    new Gizmos_CardBean
        {
            id = 100,
            level = 3,
            type = 5,
            color = 2,
            score = 5,
            payColor = 2,
            payNum = 5,
            skillType = 61,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean
                {yellowAppendSearch = true, redAppendSearch = true}
        }
);
// Sets buildOrderCardAdd2Score alone, shared as skillType 62 with card 107.
cards3.Add(
    new Gizmos_CardBean
        {
            id = 101,
            level = 3,
            type = 5,
            color = 3,
            score = 5,
            payColor = 3,
            payNum = 5,
            skillType = 62,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean { buildOrderCardAdd2Score = true}
        }
);
// Uses buildCard2Minus1Ball on buildCardSkillBean under skillType 49, the same number card 79 uses
// for the same-named flag on appendCardSkillBean.
cards3.Add(
    new Gizmos_CardBean
        {
            id = 102,
            level = 3,
            type = 5,
            color = 3,
            score = 5,
            payColor = 3,
            payNum = 5,
            skillType = 49,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean { buildCard2Minus1Ball = true}
        }
);
cards3.Add(
    new Gizmos_CardBean
        {
            id = 103,
            level = 3,
            type = 5,
            color = 3,
            score = 6,
            payColor = 3,
            payNum = 6,
            skillType = 63,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean
                {blueAppendFreeBuyBuildLevel1Card = true, blackAppendFreeBuyBuildLevel1Card = true}
        }
);
// The only card mixing an ...AppendOrder flag with an ...AppendSearch flag, so it has its own
// skillType 64.
cards3.Add(
    new Gizmos_CardBean
        {
            id = 104,
            level = 3,
            type = 5,
            color = 3,
            score = 5,
            payColor = 3,
            payNum = 5,
            skillType = 64,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean
                {blackAppendOrder = true, redAppendSearch = true}
        }
);
cards3.Add(
    new Gizmos_CardBean
        {
            id = 105,
            level = 3,
            type = 5,
            color = 4,
            score = 6,
            payColor = 4,
            payNum = 6,
            skillType = 57,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean { buildCard2Choose2Ball = true}
        }
);
// Yellow and black Add2Score pair, the counterpart of card 97's red and blue.
cards3.Add(
    new Gizmos_CardBean
        {
            id = 106,
            level = 3,
            type = 5,
            color = 4,
            score = 5,
            payColor = 4,
            payNum = 5,
            skillType = 65,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean
                {yellowAdd2Score = true, blackAdd2Score = true}
        }
);
cards3.Add(
    new Gizmos_CardBean
        {
            id = 107,
            level = 3,
            type = 5,
            color = 4,
            score = 5,
            payColor = 4,
            payNum = 5,
            skillType = 62,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean { buildOrderCardAdd2Score = true}
        }
);
// Last card, id 108. Its blueAppendSearch and blackAppendSearch pair complements card 100's yellow
// and red pair, and skillType 66 is the highest value in use.
cards3.Add(
    new Gizmos_CardBean
        {
            id = 108,
            level = 3,
            type = 5,
            color = 4,
            score = 5,
            payColor = 4,
            payNum = 5,
            skillType = 66,
            buildCardSkillBean = new Gizmos_BuildCardSkillBean
                {blueAppendSearch = true, blackAppendSearch = true}
        }
);
	}
}
