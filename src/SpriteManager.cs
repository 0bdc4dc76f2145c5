using UnityEngine;

/// <summary>
/// Duel sprites, on Game/SpriteManager. Era cards are looked up by age (the hundreds of the id)
/// and number (id % 100, 0 being the age's back; 28 of age 3 is the guild back); wonders by id
/// from 1; develop tokens by id from 401; science symbols by id from 1; chain symbols by the id
/// at the same index in chainIds.
/// </summary>
public class SpriteManager : MonoBehaviour
{
    public Sprite[] eraCards_1;
    public Sprite[] eraCards_2;
    public Sprite[] eraCards_3;
    public Sprite[] wonderCards;
    public Sprite[] develops;
    public Sprite[] developLights;
    public Sprite[] scienceAnims;
    public int[] chainIds;
    public Sprite[] chainSprites;

    private const int DEVELOP_FIRST_ID = 401;

    private static Sprite Get(Sprite[] sprites, int index)
    {
        if (sprites == null || index < 0 || index >= sprites.Length)
        {
            return null;
        }
        return sprites[index];
    }

    public Sprite GetSpriteEraCard(int cardID)
    {
        switch (cardID / 100)
        {
            case 1: return Get(eraCards_1, cardID % 100);
            case 2: return Get(eraCards_2, cardID % 100);
            case 3: return Get(eraCards_3, cardID % 100);
            default: return null;
        }
    }

    public Sprite GetSpriteWonderCard(int cardID)
    {
        return Get(wonderCards, cardID - 1);
    }

    public Sprite GetSpriteDevelop(int cardID)
    {
        return Get(develops, cardID - DEVELOP_FIRST_ID);
    }

    public Sprite GetSpriteDevelopLight(int cardID)
    {
        return Get(developLights, cardID - DEVELOP_FIRST_ID);
    }

    public Sprite GetSpriteScienceAnim(int scienceID)
    {
        return Get(scienceAnims, scienceID - 1);
    }

    public Sprite GetChainSprite(int chainID)
    {
        if (chainIds == null)
        {
            return null;
        }
        return Get(chainSprites, System.Array.IndexOf(chainIds, chainID));
    }
}
