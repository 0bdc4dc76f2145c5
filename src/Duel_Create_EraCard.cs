/*
 * Holds three hard-coded tables of colon-delimited card records and turns a card ID into a
 * Duel_EraCard_Data by choosing a table from the ID's hundreds range and parsing the record at
 * that offset. CreateEraCard_1, _2 and _3 each take a 20-slot ID array and build one prefab
 * instance per slot that is not -1. Each instance is scaled from the camera's orthographic width,
 * placed in that era's row shape in screen space, and given the IDs of its two lower neighbours.
 * RestoreEraCards and RestoreEraCard rebuild cards from IDs alone, with a fixed scale and no
 * position or neighbours. Every creation path parents the new object under /Game/TableEraCard_1,
 * _2 or _3 and leaves it inactive. So those scene objects, "Main Camera" and a Duel_Game on /Game
 * must exist before any call.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stateless apart from the three card tables, so one shared instance serves every caller; the
/// constructor is public, though, and each separately constructed instance gets its own copies of
/// the arrays.
/// </summary>
public class Duel_Create_EraCard
{
    /// <summary>
    /// Created lazily on the first GetInstance call and kept for the rest of the run.
    /// </summary>
    private static Duel_Create_EraCard instance;
    public Duel_Create_EraCard()
    {
    }

    /// <summary>
    /// Returns the shared instance, creating it on first use; later calls return the same object.
    /// </summary>
    public static Duel_Create_EraCard GetInstance()
    {
        if (instance == null)
        {
            instance = new Duel_Create_EraCard();
        }
        return instance;
    }

    /// <summary>
    /// Era-1 records for IDs 101–123, stored so that the array index equals ID − 101; inserting or
    /// reordering an entry shifts every later lookup. Each record must split on ':' into exactly 21
    /// fields in the order ParseCardData reads them, so the trailing description must not contain
    /// an ASCII colon. For example, "109:3:1:::0:-1:4:302:..." yields ID 109, type 3, era 1, empty
    /// name, no required resources, need gold 0, need chain -1, worth gold 4 and worth chain 302.
    /// </summary>
    string[] cards_1 = new string[]
    {
    "101:1:1:::1:-1:0:-1:0:-1:0:5:::-1:0::0:0:丝绸+1；每有一个资源对手购买此资源的价格+1。",
    "102:1:1:::1:-1:0:-1:0:-1:0:4:::-1:0::0:0:陶瓷+1；每有一个资源对手购买此资源的价格+1。",
    "103:2:1:::0:-1:0:-1:0:-1:0:2:::-1:0::0:0:黏土+1；每有一个资源对手购买此资源的价格+1。",
    "104:2:1:::1:-1:0:-1:0:-1:0:2:::-1:0::0:0:黏土+1；每有一个资源对手购买此资源的价格+1。",
    "105:2:1:::0:-1:0:-1:0:-1:0:3:::-1:0::0:0:木材+1；每有一个资源对手购买此资源的价格+1。",
    "106:2:1:::1:-1:0:-1:0:-1:0:3:::-1:0::0:0:木材+1；每有一个资源对手购买此资源的价格+1。",
    "107:2:1:::0:-1:0:-1:0:-1:0:1:::-1:0::0:0:石料+1；每有一个资源对手购买此资源的价格+1。",
    "108:2:1:::1:-1:0:-1:0:-1:0:1:::-1:0::0:0:石料+1；每有一个资源对手购买此资源的价格+1。",
    "109:3:1:::0:-1:4:302:0:-1:0::::-1:0::0:0:立即获得4金币；每有一张商业卡，出售卡牌额外获得1金币。",
    "110:3:1:::3:-1:0:-1:0:-1:0:::2:-1:0::0:0:购买黏土的价格为1；每有一张商业卡，出售卡牌额外获得1金币。",
    "111:3:1:::3:-1:0:-1:0:-1:0:::3:-1:0::0:0:购买木头的价格为1；每有一张商业卡，出售卡牌额外获得1金币。",
    "112:3:1:::3:-1:0:-1:0:-1:0:::1:-1:0::0:0:购买石料的价格为1；每有一张商业卡，出售卡牌额外获得1金币。",
    "113:4:1:::0:-1:0:-1:0:-1:1::::-1:0::0:0:通过拿取战争卡推动战争标记前进，当战争标记到达对方终点将直接获胜。",
    "114:4:1:::2:-1:0:306:0:-1:1::::-1:0::0:0:通过拿取战争卡推动战争标记前进，当战争标记到达对方终点将直接获胜。",
    "115:4:1::3:0:-1:0:210:0:-1:1::::-1:0::0:0:通过拿取战争卡推动战争标记前进，当战争标记到达对方终点将直接获胜。",
    "116:4:1::2:0:-1:0:211:0:-1:1::::-1:0::0:0:通过拿取战争卡推动战争标记前进，当战争标记到达对方终点将直接获胜。",
    "117:5:1:::2:-1:0:217:0:1:0::::-1:0::0:0:集齐2种相同的科技标记可获得一个成就标记，集齐6种不同的科技标记将直接获胜。",
    "118:5:1:::2:-1:0:218:0:2:0::::-1:0::0:0:集齐2种相同的科技标记可获得一个成就标记，集齐6种不同的科技标记将直接获胜。",
    "119:5:1::4:0:-1:0:-1:1:3:0::::-1:0::0:0:集齐2种相同的科技标记可获得一个成就标记，集齐6种不同的科技标记将直接获胜。",
    "120:5:1::5:0:-1:0:-1:1:4:0::::-1:0::0:0:集齐2种相同的科技标记可获得一个成就标记，集齐6种不同的科技标记将直接获胜。",
    "121:6:1:::0:-1:0:220:3:-1:0::::-1:0::0:0:时期3结束后，将结算分数，分数高的获胜。",
    "122:6:1:::0:-1:0:221:3:-1:0::::-1:0::0:0:时期3结束后，将结算分数，分数高的获胜。",
    "123:6:1::1:0:-1:0:223:3:-1:0::::-1:0::0:0:时期3结束后，将结算分数，分数高的获胜。"
    };

    /// <summary>
    /// Era-2 records for IDs 201–223 at index ID − 201, in the same 21-field layout. Multi-value
    /// fields are comma lists, e.g. "3,3" in 203's worth-resources field parses to {3,3}. Chain
    /// fields pair across eras: 210's need chain is 115, and 115's worth chain is 210.
    /// </summary>
    string[] cards_2 = new string[]
    {
        "201:1:2:::0:-1:0:-1:0:-1:0:5:::-1:0::0:0:丝绸+1；每有一个资源对手购买此资源的价格+1。",
        "202:1:2:::0:-1:0:-1:0:-1:0:4:::-1:0::0:0:陶瓷+1；每有一个资源对手购买此资源的价格+1。",
        "203:2:2:::2:-1:0:-1:0:-1:0:3,3:::-1:0::0:0:木材+2；每有一个资源对手购买此资源的价格+1。",
        "204:2:2:::2:-1:0:-1:0:-1:0:2,2:::-1:0::0:0:黏土+2；每有一个资源对手购买此资源的价格+1。",
        "205:2:2:::2:-1:0:-1:0:-1:0:1,1:::-1:0::0:0:石料+2；每有一个资源对手购买此资源的价格+1。",
        "206:3:2:::0:-1:6:305:0:-1:0::::-1:0::0:0:立即获得6金币；每有一张商业卡，出售卡牌额外获得1金币。",
        "207:3:2:::4:-1:0:-1:0:-1:0:::4,5:-1:0::0:0:购买陶瓷与丝绸的价格为1；每有一张商业卡，出售卡牌额外获得1金币。",
        "208:3:2::2:3:-1:0:-1:0:-1:0::4,5::-1:0::0:0:每回合可代替1陶瓷或者丝绸；每有一张商业卡，出售卡牌额外获得1金币。",
        "209:3:2::4,5:2:-1:0:-1:0:-1:0::3,2,1::-1:0::0:0:每回合可代替1木材或者石料或者砖块；每有一张商业卡，出售卡牌额外获得1金币。",
        "210:4:2::2,3:0:115:0:-1:0:-1:1::::-1:0::0:0:通过拿取战争卡推动战争标记前进，当战争标记到达对方终点将直接获胜。",
        "211:4:2:::3:116:0:-1:0:-1:1::::-1:0::0:0:通过拿取战争卡推动战争标记前进，当战争标记到达对方终点将直接获胜。",
        "212:4:2::1,1:0:-1:0:-1:0:-1:2::::-1:0::0:0:通过拿取战争卡推动战争标记前进，当战争标记到达对方终点将直接获胜。",
        "213:4:2::2,2,4:0:-1:0:307:0:-1:2::::-1:0::0:0:通过拿取战争卡推动战争标记前进，当战争标记到达对方终点将直接获胜。",
        "214:4:2::1,3,5:0:-1:0:308:0:-1:2::::-1:0::0:0:通过拿取战争卡推动战争标记前进，当战争标记到达对方终点将直接获胜。",
        "215:5:2::3,5,5:0:-1:0:312:1:3:0::::-1:0::0:0:集齐2种相同的科技标记可获得一个成就标记，集齐6种不同的科技标记将直接获胜。",
        "216:5:2::3,4,4:0:-1:0:311:1:4:0::::-1:0::0:0:集齐2种相同的科技标记可获得一个成就标记，集齐6种不同的科技标记将直接获胜。",
        "217:5:2::1,3,4:0:117:0:-1:2:1:0::::-1:0::0:0:集齐2种相同的科技标记可获得一个成就标记，集齐6种不同的科技标记将直接获胜。",
        "218:5:2::2,2,1:0:118:0:-1:2:2:0::::-1:0::0:0:集齐2种相同的科技标记可获得一个成就标记，集齐6种不同的科技标记将直接获胜。",
        "219:6:2::1,3:0:-1:0:315:4:-1:0::::-1:0::0:0:时期3结束后，将结算分数，分数高的获胜。",
        "220:6:2::3,5:0:121:0:318:4:-1:0::::-1:0::0:0:时期3结束后，将结算分数，分数高的获胜。",
        "221:6:2::2,2:0:122:0:317:4:-1:0::::-1:0::0:0:时期3结束后，将结算分数，分数高的获胜。",
        "222:6:2::3,3,4:0:-1:0:-1:5:-1:0::::-1:0::0:0:时期3结束后，将结算分数，分数高的获胜。",
        "223:6:2::1,1,1:0:123:0:-1:5:-1:0::::-1:0::0:0:时期3结束后，将结算分数，分数高的获胜。"
    };

    /// <summary>
    /// Era-3 records for IDs 301–327 at index ID − 301. Entries 301–305 fill fields 15–16
    /// (SameTypeReward), e.g. 301's "4:1" gives elementType 4 and eachWinGold 1. Entries 321–327
    /// fill fields 17–19 (AdvancedSameTypeReward), e.g. 321's "1,2:1:1" gives elementTypes {1,2},
    /// eachWinGold 1 and eachWinScore 1. CreateEraCard_3 gives 321–327 a separate back sprite.
    /// </summary>
    string[] cards_3 = new string[]
    {
        "301:3:3::1,1,4:0:-1:0:-1:3:-1:0::::4:1::0:0:立即获得战争卡数量*1的金币；每有一张商业卡，出售卡牌额外获得1金币。",
        "302:3:3::2,2,4:0:109:0:-1:3:-1:0::::3:1::0:0:立即获得商业卡数量*1的金币；每有一张商业卡，出售卡牌额外获得1金币。",
        "303:3:3::3,4,5:0:-1:0:-1:3:-1:0::::2:2::0:0:立即获得棕色资源卡数量*2的金币；每有一张商业卡，出售卡牌额外获得1金币。",
        "304:3:3::5,5:0:-1:0:-1:3:-1:0::::1:3::0:0:立即获得灰色资源卡数量*3的金币；每有一张商业卡，出售卡牌额外获得1金币。",
        "305:3:3::2,1,3:0:206:0:-1:3:-1:0::::8:2::0:0:立即获得我方已建造奇观数量*2的金币；每有一张商业卡，出售卡牌额外获得1金币。",
        "306:4:3::1,1,2,5:0:114:0:-1:0:-1:2::::-1:0::0:0:通过拿取战争卡推动战争标记前进，当战争标记到达对方终点将直接获胜。",
        "307:4:3::2,2,1,1:0:213:0:-1:0:-1:2::::-1:0::0:0:通过拿取战争卡推动战争标记前进，当战争标记到达对方终点将直接获胜。",
        "308:4:3::3,3,3,4:0:214:0:-1:0:-1:2::::-1:0::0:0:通过拿取战争卡推动战争标记前进，当战争标记到达对方终点将直接获胜。",
        "309:4:3:::8:-1:0:-1:0:-1:3::::-1:3::0:0:通过拿取战争卡推动战争标记前进，当战争标记到达对方终点将直接获胜。",
        "310:4:3::2,2,2,3,3:0:-1:0:-1:0:-1:3::::-1:0::0:0:通过拿取战争卡推动战争标记前进，当战争标记到达对方终点将直接获胜。",
        "311:5:3::1,5,5:0:216:0:-1:2:5:0::::-1:0::0:0:集齐2种相同的科技标记可获得一个成就标记，集齐6种不同的科技标记将直接获胜。",
        "312:5:3::2,4,5:0:215:0:-1:2:5:0::::-1:0::0:0:集齐2种相同的科技标记可获得一个成就标记，集齐6种不同的科技标记将直接获胜。",
        "313:5:3::3,3,4,5:0:-1:0:-1:3:6:0::::-1:0::0:0:集齐2种相同的科技标记可获得一个成就标记，集齐6种不同的科技标记将直接获胜。",
        "314:5:3::1,3,4,4:0:-1:0:-1:3:6:0::::-1:0::0:0:集齐2种相同的科技标记可获得一个成就标记，集齐6种不同的科技标记将直接获胜。",
        "315:6:3::2,2,1,5:0:219:0:-1:5:-1:0::::-1:0::0:0:时期3结束后，将结算分数，分数高的获胜。",
        "316:6:3::1,1,4:0:-1:0:-1:5:-1:0::::-1:0::0:0:时期3结束后，将结算分数，分数高的获胜。",
        "317:6:3::2,2,3,3:0:221:0:-1:6:-1:0::::-1:0::0:0:时期3结束后，将结算分数，分数高的获胜。",
        "318:6:3::2,3,5,5:0:220:0:-1:6:-1:0::::-1:0::0:0:时期3结束后，将结算分数，分数高的获胜。",
        "319:6:3::2,1,3,4,4:0:-1:0:-1:7:-1:0::::-1:0::0:0:时期3结束后，将结算分数，分数高的获胜。",
        "320:6:3::1,1,1,3,3:0:-1:0:-1:7:-1:0::::-1:0::0:0:时期3结束后，将结算分数，分数高的获胜。",
        "321:7:3::2,1,4,5:0:-1:0:-1:0:-1:0::::-1:0:1,2:1:1:立即获得（最多一方资源卡数量*1）的金币，最终结算额外增加（最多一方资源卡数量*1）的分数。",
        "322:7:3::2,3,4,5:0:-1:0:-1:0:-1:0::::-1:0:3:1:1:立即获得（最多一方商业卡数量*1）的金币，最终结算额外增加（最多一方商业卡数量*1）的分数。",
        "323:7:3::1,1,2,5:0:-1:0:-1:0:-1:0::::-1:0:4:1:1:立即获得（最多一方战争卡数量*1）的金币最终结算额外增加（最多一方战争卡数量*1）的分数。",
        "324:7:3::2,2,3,3:0:-1:0:-1:0:-1:0::::-1:0:5:1:1:立即获得（最多一方科技卡数量*1）的金币，最终结算额外增加（最多一方科技卡数量*1）的分数。",
        "325:7:3::3,3,2,5:0:-1:0:-1:0:-1:0::::-1:0:6:1:1:立即获得（最多一方分数卡数量*1）的金币，最终结算额外增加（最多一方分数卡数量*1）的分数。",
        "326:7:3::1,1,3,3:0:-1:0:-1:0:-1:0::::-1:0:9:0:3:最终结算额外增加（最多一方的金币额度/3）的分数。",
        "327:7:3::1,1,2,3,4:0:-1:0:-1:0:-1:0::::-1:0:8:0:2:最终结算额外增加（最多一方的奇观数量*2）的分数。"
    };

    /// <summary>
    /// Maps an ID to its table by range and parses the record. IDs outside the tables' ranges must
    /// not reach here: 100, 200 and 300 match no branch and come back null from ParseCardData,
    /// while an ID such as 124 indexes past cards_1's 23 entries and throws. The same applies to
    /// 224+ against 23 entries, and to 328+ against 27.
    /// </summary>
    public Duel_EraCard_Data InitEraCardData(int cardID)
    {
        // -1 is the empty-slot marker used throughout the layout arrays, so it short-circuits to
        // null before any table is touched.
        if (cardID == -1)
        {
            return null;
        }
        string cardStr = null;
        // Bounds are exclusive, so 215 goes to cards_2[14] and 100 itself selects nothing.
        if (cardID > 100 && cardID < 200)
        {
            cardStr = cards_1[cardID - 101];
        }
        else if (cardID > 200 && cardID < 300)
        {
            cardStr = cards_2[cardID - 201];
        }
        else if (cardID > 300)
        {
            cardStr = cards_3[cardID - 301];
        }
        // A null cardStr (unmatched range) yields a null result rather than an exception.
        Duel_EraCard_Data data = ParseCardData(cardStr);
        return data;
    }

    /// <summary>
    /// Builds era 1 as a pyramid of five rows holding 2, 3, 4, 5 and 6 cards from top to bottom,
    /// which uses exactly slots 0–19. randomCardIDs must therefore have at least 20 entries,
    /// including trailing slots read as neighbours. Slots holding -1 are skipped, so the returned
    /// list is shorter than 20, and list positions then no longer match slot indices.
    /// </summary>
    public List<Duel_TableEraCard> CreateEraCard_1(int[] randomCardIDs)
    {
        Camera cameraCurt = GameObject.Find("Main Camera").GetComponent<Camera>();
        List<Duel_TableEraCard> list = new List<Duel_TableEraCard>();
        // All layout is in screen pixels: the pyramid spans 74.4% of the screen width split into
        // six columns. For a 1000 px wide screen, itemWith = 744 / 6 = 124 px.
        float width = Screen.width * 0.744f, itemWith = width / 6f;
        // Card height in pixels from the 287:327 aspect ratio: 124 × 287/327 ≈ 108.8 px, and
        // itemHeight ≈ 174.1 px. Rows are spaced itemHeight × 2/3 ≈ 116 px apart, so consecutive
        // rows overlap.
        float scaleY = itemWith * (287f / 327f);
        float itemHeight = scaleY * 1.6f;
        // Visible world-space width of the orthographic camera; dividing it by the sprite's world
        // width gives the factor that converts the pixel-based card size into a world scale.
        float realScreenWidth = cameraCurt.orthographicSize * 2 * Camera.main.aspect;
        // Always visits all 20 slots; the row is chosen from the slot index alone, not from the
        // card ID.
        for (int i = 0; i < 20; i++)
        {
            if (randomCardIDs[i] == -1)
            {
                continue;
            }
            // The prefab is expected to carry a Duel_TableEraCard component, a child named
            // "EraCard" with a SpriteRenderer, and a highLightObject.
            GameObject go = GameObject.Instantiate(Duel_Game.Instance().resourceRoot.prefab_TableEraCard);
            Duel_TableEraCard tableEraCard = go.GetComponent<Duel_TableEraCard>();
            tableEraCard.transform.SetParent(GameObject.Find("/Game/TableEraCard_1").transform);

            SpriteRenderer sr = tableEraCard.transform.Find("EraCard").GetComponent<SpriteRenderer>();
            Vector3 localScale = tableEraCard.transform.localScale;
            // sr.bounds already includes the current scale, so multiplying the current scale makes
            // the sprite's world width equal to screen world width × 0.744/6 × 287/327. That is
            // the pixel width itemWith × 287/327 expressed in world units, whatever the sprite's
            // native size.
            localScale *= (realScreenWidth / sr.bounds.size.x) * 0.744f / 6 * (287f / 327f);
            tableEraCard.transform.localScale = localScale;

            // The card is deactivated right after setup, so this method never shows it; making it
            // visible is left to the caller.
            go.SetActive(false);

            Duel_EraCard eraCard = tableEraCard.eraCard;
            Duel_EraCard_Data data = InitEraCardData(randomCardIDs[i]);
            eraCard.SetCardData(data);
            SpriteManager spriteManager = GameObject.Find("/Game").GetComponent<Duel_Game>().GetSpriteManager();
            // Era-1 cards all share sprite 100 as the second sprite passed to SetCardSprites; eras
            // 2 and 3 pass 200 and 300/328 instead.
            eraCard.SetCardSprites(spriteManager.GetSpriteEraCard(randomCardIDs[i]), spriteManager.GetSpriteEraCard(100));

            float posX = 0f, poxY = 0f;
            // Every row uses posX = centre − itemWith/2 × (n − 1) + itemWith × k for an n-card
            // row, which centres it. With the numbers above, the top row's two cards sit at 438
            // and 562 px.
            if (i < 2)
            {
                // Row 1 (slots 0–1), highest on screen, face up. Slot 0 at −½ column lies between
                // slots 2 and 3 of the next row, which sit at −1 and 0 columns, so Init gets those
                // two IDs.
                posX = -itemWith / 2f * 1 + itemWith * i + Screen.width / 2;
                poxY = itemHeight / 3f * 4 + Screen.height / 2;
                eraCard.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 10;
                eraCard.DisplayFront(true);
                // In each row below, the sortingOrder rises by one (10 to 14), so lower rows draw
                // over the rows above them. Faces alternate up and down starting face up.
                tableEraCard.Init(randomCardIDs[i + 2], randomCardIDs[i + 3]);
            }
            else if (i >= 2 && i < 5)
            {
                // Row 2 (slots 2–4): the neighbours are i+3 and i+4, so slot 2 gets slots 5 and 6.
                posX = -itemWith / 2f * 2 + itemWith * (i - 2) + Screen.width / 2;
                poxY = itemHeight / 3f * 2 + Screen.height / 2;
                eraCard.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 11;
                eraCard.DisplayFront(false);
                tableEraCard.Init(randomCardIDs[i + 3], randomCardIDs[i + 4]);
            }
            else if (i >= 5 && i < 9)
            {
                // Row 3 (slots 5–8) sits at the screen's vertical centre; the neighbours are i+4
                // and i+5, so slot 8 gets slots 12 and 13.
                posX = -itemWith / 2f * 3 + itemWith * (i - 5) + Screen.width / 2;
                poxY = Screen.height / 2;
                eraCard.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 12;
                eraCard.DisplayFront(true);
                tableEraCard.Init(randomCardIDs[i + 4], randomCardIDs[i + 5]);
            }
            else if (i >= 9 && i < 14)
            {
                // Row 4 (slots 9–13): the neighbours are i+5 and i+6, so slot 13 reaches slots 18
                // and 19, the last two entries of the array.
                posX = -itemWith / 2f * 4 + itemWith * (i - 9) + Screen.width / 2;
                poxY = -itemHeight / 3f * 2 + Screen.height / 2;
                eraCard.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 13;
                eraCard.DisplayFront(false);
                tableEraCard.Init(randomCardIDs[i + 5], randomCardIDs[i + 6]);
            }
            else if (i >= 14 && i < 20)
            {
                posX = -itemWith / 2f * 5 + itemWith * (i - 14) + Screen.width / 2;
                poxY = -itemHeight / 3f * 4 + Screen.height / 2;
                eraCard.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 14;
                eraCard.DisplayFront(true);
                // The bottom row has no row beneath it, so both neighbour IDs are -1.
                tableEraCard.Init(-1, -1);
            }

            // The highlight always sorts at 20, above every card row's order.
            tableEraCard.highLightObject.GetComponent<SpriteRenderer>().sortingOrder = 20;
            // Converts the pixel position to world space; z is then forced to 0 so all cards share
            // one plane regardless of the camera's depth.
            Vector3 pos = cameraCurt.ScreenToWorldPoint(new Vector3(posX, poxY, 0f));
            tableEraCard.transform.position = new Vector3(pos.x, pos.y, 0f);

            list.Add(tableEraCard);
        }
        return list;
    }

    /// <summary>
    /// Builds era 2 as an inverted pyramid of rows holding 6, 5, 4, 3 and 2 cards from top to
    /// bottom. Scaling, skipping, deactivation and conversion to world space match CreateEraCard_1.
    /// Because each lower row is narrower, only the inner cards of a row have two neighbours
    /// beneath them, and the outermost ones get -1 on their open side.
    /// </summary>
    public List<Duel_TableEraCard> CreateEraCard_2(int[] randomCardIDs)
    {
        Camera cameraCurt = GameObject.Find("Main Camera").GetComponent<Camera>();
        List<Duel_TableEraCard> list = new List<Duel_TableEraCard>();
        float width = Screen.width * 0.744f, itemWith = width / 6f;
        float scaleY = itemWith * (287f / 327f);
        float itemHeight = scaleY * 1.6f;
        float realScreenWidth = cameraCurt.orthographicSize * 2 * Camera.main.aspect;
        for (int i = 0; i < 20; i++)
        {
            if (randomCardIDs[i] == -1)
            {
                continue;
            }
            GameObject go = GameObject.Instantiate(Duel_Game.Instance().resourceRoot.prefab_TableEraCard);
            Duel_TableEraCard tableEraCard = go.GetComponent<Duel_TableEraCard>();
            tableEraCard.transform.SetParent(GameObject.Find("/Game/TableEraCard_2").transform);

            SpriteRenderer sr = tableEraCard.transform.Find("EraCard").GetComponent<SpriteRenderer>();
            Vector3 localScale = tableEraCard.transform.localScale;
            localScale *= (realScreenWidth / sr.bounds.size.x) * 0.744f / 6 * (287f / 327f);
            tableEraCard.transform.localScale = localScale;

            go.SetActive(false);

            Duel_EraCard eraCard = tableEraCard.eraCard;
            Duel_EraCard_Data data = InitEraCardData(randomCardIDs[i]);
            eraCard.SetCardData(data);
            SpriteManager spriteManager = GameObject.Find("/Game").GetComponent<Duel_Game>().GetSpriteManager();
            // Era 2's second sprite is 200 for every card.
            eraCard.SetCardSprites(spriteManager.GetSpriteEraCard(randomCardIDs[i]), spriteManager.GetSpriteEraCard(200));

            float posX = 0f, poxY = 0f;
            // Top row (slots 0–5) spans columns −2.5 to +2.5. Slot 0 at −2.5 has only slot 6 (at
            // −2) to its lower right, and slot 5 at +2.5 has only slot 10 (at +2) to its lower
            // left.
            if (i < 6)
            {
                posX = -itemWith / 2f * 5 + itemWith * i + Screen.width / 2;
                poxY = itemHeight / 3f * 4 + Screen.height / 2;
                eraCard.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 10;
                eraCard.DisplayFront(true);
                // Middle slots 1–4 take i+5 and i+6, e.g. slot 3 gets slots 8 and 9.
                if (i == 0)
                {
                    tableEraCard.Init(-1, randomCardIDs[i + 6]);
                }
                else if (i == 5)
                {
                    tableEraCard.Init(randomCardIDs[i + 5], -1);
                }
                else
                {
                    tableEraCard.Init(randomCardIDs[i + 5], randomCardIDs[i + 6]);
                }
            }
            else if (i >= 6 && i < 11)
            {
                posX = -itemWith / 2f * 4 + itemWith * (i - 6) + Screen.width / 2;
                poxY = itemHeight / 3f * 2 + Screen.height / 2;
                eraCard.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 11;
                eraCard.DisplayFront(false);
                // Row 2 (slots 6–10) against row 3 (slots 11–14): the edge slots 6 and 10 get one
                // real neighbour each, and the middle slots take i+4 and i+5.
                if (i == 6)
                {
                    tableEraCard.Init(-1, randomCardIDs[i + 5]);
                }
                else if (i == 10)
                {
                    tableEraCard.Init(randomCardIDs[i + 4], -1);
                }
                else
                {
                    tableEraCard.Init(randomCardIDs[i + 4], randomCardIDs[i + 5]);
                }
            }
            else if (i >= 11 && i < 15)
            {
                posX = -itemWith / 2f * 3 + itemWith * (i - 11) + Screen.width / 2;
                poxY = Screen.height / 2;
                eraCard.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 12;
                eraCard.DisplayFront(true);
                if (i == 11)
                {
                    tableEraCard.Init(-1, randomCardIDs[i + 4]);
                }
                else if (i == 14)
                {
                    tableEraCard.Init(randomCardIDs[i + 3], -1);
                }
                else
                {
                    tableEraCard.Init(randomCardIDs[i + 3], randomCardIDs[i + 4]);
                }
            }
            else if (i >= 15 && i < 18)
            {
                posX = -itemWith / 2f * 2 + itemWith * (i - 15) + Screen.width / 2;
                poxY = -itemHeight / 3f * 2 + Screen.height / 2;
                eraCard.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 13;
                eraCard.DisplayFront(false);
                if (i == 15)
                {
                    tableEraCard.Init(-1, randomCardIDs[i + 3]);
                }
                else if (i == 17)
                {
                    tableEraCard.Init(randomCardIDs[i + 2], -1);
                }
                else
                {
                    tableEraCard.Init(randomCardIDs[i + 2], randomCardIDs[i + 3]);
                }
            }
            else if (i >= 18 && i < 20)
            {
                posX = -itemWith / 2f * 1 + itemWith * (i - 18) + Screen.width / 2;
                poxY = -itemHeight / 3f * 4 + Screen.height / 2;
                eraCard.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 14;
                eraCard.DisplayFront(true);
                // Slots 18–19 form the bottom row and get no neighbours.
                tableEraCard.Init(-1, -1);
            }

            tableEraCard.highLightObject.GetComponent<SpriteRenderer>().sortingOrder = 20;
            Vector3 pos = cameraCurt.ScreenToWorldPoint(new Vector3(posX, poxY, 0f));
            tableEraCard.transform.position = new Vector3(pos.x, pos.y, 0f);

            list.Add(tableEraCard);
        }
        return list;
    }

    /// <summary>
    /// Builds era 3 as a diamond of seven rows holding 2, 3, 4, 2, 4, 3 and 2 cards, again 20
    /// slots. The rows step by itemHeight × 2/3 from +2 to −2 item heights around the centre, so
    /// this layout is taller than the other two. sortingOrder runs 10–16 and faces alternate up and
    /// down starting face up.
    /// </summary>
    public List<Duel_TableEraCard> CreateEraCard_3(int[] randomCardIDs)
    {
        Camera cameraCurt = GameObject.Find("Main Camera").GetComponent<Camera>();
        List<Duel_TableEraCard> list = new List<Duel_TableEraCard>();
        float width = Screen.width * 0.744f, itemWith = width / 6f;
        float scaleY = itemWith * (287f / 327f);
        float itemHeight = scaleY * 1.6f;
        float realScreenWidth = cameraCurt.orthographicSize * 2 * Camera.main.aspect;
        for (int i = 0; i < 20; i++)
        {
            if (randomCardIDs[i] == -1)
            {
                continue;
            }
            GameObject go = GameObject.Instantiate(Duel_Game.Instance().resourceRoot.prefab_TableEraCard);
            Duel_TableEraCard tableEraCard = go.GetComponent<Duel_TableEraCard>();
            tableEraCard.transform.SetParent(GameObject.Find("/Game/TableEraCard_3").transform);

            SpriteRenderer sr = tableEraCard.transform.Find("EraCard").GetComponent<SpriteRenderer>();
            Vector3 localScale = tableEraCard.transform.localScale;
            localScale *= (realScreenWidth / sr.bounds.size.x) * 0.744f / 6 * (287f / 327f);
            tableEraCard.transform.localScale = localScale;

            go.SetActive(false);

            Duel_EraCard eraCard = tableEraCard.eraCard;
            Duel_EraCard_Data data = InitEraCardData(randomCardIDs[i]);
            eraCard.SetCardData(data);
            SpriteManager spriteManager = GameObject.Find("/Game").GetComponent<Duel_Game>().GetSpriteManager();
            // IDs 321–327 get sprite 328 as their second sprite, and every other era-3 card gets
            // 300.
            if (randomCardIDs[i] >= 321 && randomCardIDs[i] <= 327)
            {
                eraCard.SetCardSprites(spriteManager.GetSpriteEraCard(randomCardIDs[i]), spriteManager.GetSpriteEraCard(328));
            }
            else
            {
                eraCard.SetCardSprites(spriteManager.GetSpriteEraCard(randomCardIDs[i]), spriteManager.GetSpriteEraCard(300));
            }

            float posX = 0f, poxY = 0f;
            if (i < 2)
            {
                posX = -itemWith / 2f * 1 + itemWith * i + Screen.width / 2;
                // The top row sits two full item heights (6/3) above centre because the diamond
                // has seven rows instead of five. Its neighbours are i+2 and i+3, as in era 1.
                poxY = itemHeight / 3f * 6 + Screen.height / 2;
                eraCard.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 10;
                eraCard.DisplayFront(true);
                tableEraCard.Init(randomCardIDs[i + 2], randomCardIDs[i + 3]);
            }
            else if (i >= 2 && i < 5)
            {
                posX = -itemWith / 2f * 2 + itemWith * (i - 2) + Screen.width / 2;
                poxY = itemHeight / 3f * 4 + Screen.height / 2;
                eraCard.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 11;
                eraCard.DisplayFront(false);
                tableEraCard.Init(randomCardIDs[i + 3], randomCardIDs[i + 4]);
            }
            else if (i >= 5 && i < 9)
            {
                posX = -itemWith / 2f * 3 + itemWith * (i - 5) + Screen.width / 2;
                poxY = itemHeight / 3f * 2 + Screen.height / 2;
                eraCard.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 12;
                eraCard.DisplayFront(true);

                // Row 3 (slots 5–8) sits at columns −1.5, −0.5, 0.5 and 1.5 above a two-card row
                // at −1 and +1. Each card therefore touches exactly one of slot 9 or slot 10, on
                // the left or right depending on its side.
                if (i == 5)
                {
                    tableEraCard.Init(-1, randomCardIDs[9]);
                }
                else if (i == 6)
                {
                    tableEraCard.Init(randomCardIDs[9], -1);
                }
                else if (i == 7)
                {
                    tableEraCard.Init(-1, randomCardIDs[10]);
                }
                else if (i == 8)
                {
                    tableEraCard.Init(randomCardIDs[10], -1);
                }
            }
            else if (i >= 9 && i < 11)
            {
                // The middle row has only two cards, spaced two columns apart at −1 and +1 instead
                // of the usual single column.
                posX = -itemWith / 2f * 2 + itemWith * 2 * (i - 9) + Screen.width / 2;
                poxY = Screen.height / 2;
                eraCard.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 13;
                eraCard.DisplayFront(false);
                if (i == 9)
                {
                    // Slot 9 at −1 lies between slots 11 and 12 (at −1.5 and −0.5), and slot 10 at
                    // +1 lies between slots 13 and 14, so the offsets differ by one between the
                    // two cases.
                    tableEraCard.Init(randomCardIDs[i + 2], randomCardIDs[i + 3]);
                }
                else if (i == 10)
                {
                    tableEraCard.Init(randomCardIDs[i + 3], randomCardIDs[i + 4]);
                }
            }
            else if (i >= 11 && i < 15)
            {
                posX = -itemWith / 2f * 3 + itemWith * (i - 11) + Screen.width / 2;
                poxY = -itemHeight / 3f * 2 + Screen.height / 2;
                eraCard.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 14;
                eraCard.DisplayFront(true);
                if (i == 11)
                {
                    tableEraCard.Init(-1, randomCardIDs[i + 4]);
                }
                else if (i == 14)
                {
                    tableEraCard.Init(randomCardIDs[i + 3], -1);
                }
                else
                {
                    tableEraCard.Init(randomCardIDs[i + 3], randomCardIDs[i + 4]);
                }
            }
            else if (i >= 15 && i < 18)
            {
                posX = -itemWith / 2f * 2 + itemWith * (i - 15) + Screen.width / 2;
                poxY = -itemHeight / 3f * 4 + Screen.height / 2;
                // The lower half from here mirrors era 2's narrowing rows: the edge slots 15 and
                // 17 each get a single neighbour from slots 18–19, and the bottom row gets none.
                eraCard.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 15;
                eraCard.DisplayFront(false);
                if (i == 15)
                {
                    tableEraCard.Init(-1, randomCardIDs[i + 3]);
                }
                else if (i == 17)
                {
                    tableEraCard.Init(randomCardIDs[i + 2], -1);
                }
                else
                {
                    tableEraCard.Init(randomCardIDs[i + 2], randomCardIDs[i + 3]);
                }
            }
            else if (i >= 18 && i < 20)
            {
                posX = -itemWith / 2f * 1 + itemWith * (i - 18) + Screen.width / 2;
                poxY = -itemHeight / 3f * 6 + Screen.height / 2;
                eraCard.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 16;
                eraCard.DisplayFront(true);
                tableEraCard.Init(-1, -1);
            }

            tableEraCard.highLightObject.GetComponent<SpriteRenderer>().sortingOrder = 20;
            Vector3 pos = cameraCurt.ScreenToWorldPoint(new Vector3(posX, poxY, 0f));
            tableEraCard.transform.position = new Vector3(pos.x, pos.y, 0f);

            list.Add(tableEraCard);
        }
        return list;
    }

    /// <summary>
    /// Turns one record string into card data by fixed field position. Empty or null input gives
    /// null. A record that does not split into exactly 21 fields still returns a new
    /// Duel_EraCard_Data, but with none of its fields assigned by this method. Numeric fields go
    /// through int.Parse, so a non-numeric value throws FormatException.
    /// </summary>
    public Duel_EraCard_Data ParseCardData(string cardStr)
    {
        if (cardStr == null || cardStr.Equals(string.Empty))
        {
            return null;
        }
        Duel_EraCard_Data eraCardData = new Duel_EraCard_Data();
        // Fields 0–3 are ID, type, era and name; 4–6 are the requirements; 7–14 are the worth
        // values; 15–16 the simple reward; 17–19 the advanced reward; and 20 the description.
        string[] strs = cardStr.Split(':');
        if (strs != null && strs.Length == 21)
        {
            eraCardData.ID = int.Parse(strs[0]);
            eraCardData.type = int.Parse(strs[1]);
            eraCardData.eraAge = int.Parse(strs[2]);
            eraCardData.name = strs[3];
            // Empty list fields become null arrays rather than empty ones, so consumers of
            // resources, orResources and oneResources must check for null.
            eraCardData.need.resources = SplitToArray(strs[4]);
            eraCardData.need.gold = int.Parse(strs[5]);
            eraCardData.need.chainEraCardID = int.Parse(strs[6]);
            eraCardData.worth.gold = int.Parse(strs[7]);
            eraCardData.worth.chainEraCardID = int.Parse(strs[8]);
            eraCardData.worth.score = int.Parse(strs[9]);
            eraCardData.worth.scienceID = int.Parse(strs[10]);
            eraCardData.worth.conflict = int.Parse(strs[11]);
            eraCardData.worth.resources = SplitToArray(strs[12]);
            eraCardData.worth.orResources = SplitToArray(strs[13]);
            eraCardData.worth.oneResources = SplitToArray(strs[14]);
            // Both an empty field and "-1" mean "no simple reward", and field 16 is only parsed
            // when a reward exists. For example, 109's "-1:0" gives reward = null.
            if (!string.IsNullOrEmpty(strs[15]) && !strs[15].Equals("-1"))
            {
                Duel_EraCard_Data.SameTypeReward sameTypeReward = new Duel_EraCard_Data.SameTypeReward();
                sameTypeReward.elementType = int.Parse(strs[15]);
                sameTypeReward.eachWinGold = int.Parse(strs[16]);
                eraCardData.worth.reward = sameTypeReward;
            }
            else
            { 
                eraCardData.worth.reward = null; 
            }
            // Unlike field 15, only emptiness is tested here; a "-1" in field 17 would be parsed
            // as a one-element list {-1}. 326's "9:0:3" gives elementTypes {9}, eachWinGold 0 and
            // eachWinScore 3.
            if (!string.IsNullOrEmpty(strs[17]))
            {
                Duel_EraCard_Data.AdvancedSameTypeReward reward = new Duel_EraCard_Data.AdvancedSameTypeReward();
                reward.elementTypes = SplitToArray(strs[17]);
                reward.eachWinGold = int.Parse(strs[18]);
                reward.eachWinScore = int.Parse(strs[19]);
                eraCardData.worth.advReward = reward;
            }
            else
            {
                eraCardData.worth.advReward = null;
            }
            // An empty description becomes null rather than an empty string.
            if (!string.IsNullOrEmpty(strs[20]))
            {
                eraCardData.description = strs[20];
            }
            else
            {
                eraCardData.description = null;
            }
        }
        return eraCardData;
    }

    /// <summary>
    /// Parses a comma list into ints in order, keeping duplicates: "2,2,4" gives {2,2,4}. Null or
    /// empty input gives null, and any non-numeric or blank element, such as the empty item in
    /// "1,,2", makes int.Parse throw.
    /// </summary>
    public int[] SplitToArray(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return null;
        }
        string[] strs = str.Split(',');
        int[] intAry = new int[strs.Length];
        for (int i = 0; i < strs.Length; i++)
        {
            intAry[i] = int.Parse(strs[i]);
        }
        return intAry;
    }

    /// <summary>
    /// Same lookup as InitEraCardData without the explicit -1 check. -1 still yields null because
    /// it matches none of the ranges, and the same index limits apply to out-of-table IDs.
    /// </summary>
    public Duel_EraCard_Data GetEraCardData(int eraCardID)
    {
        Duel_EraCard_Data cardData = null;
        if (eraCardID > 100 && eraCardID < 200)
        {
            cardData = ParseCardData(cards_1[eraCardID - 101]);
        }
        else if (eraCardID > 200 && eraCardID < 300)
        {
            cardData = ParseCardData(cards_2[eraCardID - 201]);
        }
        else if (eraCardID > 300)
        {
            cardData = ParseCardData(cards_3[eraCardID - 301]);
        }
        return cardData;
    }
    
    /// <summary>
    /// Rebuilds cards for the given IDs in order, skipping -1 entries; a null or empty array gives
    /// an empty list. The returned cards are unpositioned and have no neighbour links, so placing
    /// them is up to the caller.
    /// </summary>
    public List<Duel_TableEraCard> RestoreEraCards(int[] eraCardIDs, Duel_TableEraCard.UseType useType)
    {
        List<Duel_TableEraCard> list = new List<Duel_TableEraCard>();
        if (eraCardIDs == null || eraCardIDs.Length == 0)
        {
            return list;
        }
        for (int i = 0; i < eraCardIDs.Length; i++)
        {
            // Skipping -1 means the list can be shorter than the input, so list positions cannot
            // be mapped back to input positions.
            if (eraCardIDs[i] == -1)
            {
                continue;
            }
            Duel_TableEraCard tableEraCard = RestoreEraCard(eraCardIDs[i], useType);
            if (tableEraCard != null)
            {
                list.Add(tableEraCard);
            }
        }
        return list;
    }

    /// <summary>
    /// Recreates a single card from its ID alone, face up, with a fixed scale instead of the
    /// screen-derived one. It receives no position and no Init call. The parent is chosen from the
    /// same ID ranges as the tables, and an ID matching no range is left unparented.
    /// </summary>
    public Duel_TableEraCard RestoreEraCard(int eraCardID, Duel_TableEraCard.UseType useType)
    {
        // A fixed uniform scale applied to x and y below, replacing the prefab's own scale rather
        // than multiplying it.
        float k = 0.2682927f;
        if (eraCardID == -1)
        {
            return null;
        }
        GameObject go = GameObject.Instantiate(Duel_Game.Instance().resourceRoot.prefab_TableEraCard);
        Duel_TableEraCard tableEraCard = go.GetComponent<Duel_TableEraCard>();

        Duel_EraCard eraCard = tableEraCard.eraCard;
        Duel_EraCard_Data data = InitEraCardData(eraCardID);
        eraCard.SetCardData(data);
        SpriteManager spriteManager = GameObject.Find("/Game").GetComponent<Duel_Game>().GetSpriteManager();
        // The sprite and parent choice depend only on the ID's hundreds range, mirroring the table
        // selection in InitEraCardData.
        if (eraCardID > 100 && eraCardID < 200)
        {
            tableEraCard.transform.SetParent(GameObject.Find("/Game/TableEraCard_1").transform);
            eraCard.SetCardSprites(spriteManager.GetSpriteEraCard(eraCardID), spriteManager.GetSpriteEraCard(100));
        }
        else if (eraCardID > 200 && eraCardID < 300)
        {
            tableEraCard.transform.SetParent(GameObject.Find("/Game/TableEraCard_2").transform);
            eraCard.SetCardSprites(spriteManager.GetSpriteEraCard(eraCardID), spriteManager.GetSpriteEraCard(100));
        }
        else if (eraCardID > 300)
        {
            tableEraCard.transform.SetParent(GameObject.Find("/Game/TableEraCard_3").transform);
            if (eraCardID >= 321 && eraCardID <= 327)
            {
                eraCard.SetCardSprites(spriteManager.GetSpriteEraCard(eraCardID), spriteManager.GetSpriteEraCard(100));
            }
            else
            {
                eraCard.SetCardSprites(spriteManager.GetSpriteEraCard(eraCardID), spriteManager.GetSpriteEraCard(100));
            }
        }
        // Restored cards are always shown face up, whatever the face they had in the original
        // layout.
        eraCard.DisplayFront(true);
        tableEraCard.transform.localScale = new Vector3(k, k, 1);
        // As with the layout builders, the restored card is returned inactive, and the given
        // useType is stored on it last.
        go.SetActive(false);
        tableEraCard.SetUseType(useType);
        return tableEraCard;
    }
}
