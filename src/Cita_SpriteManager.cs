using UnityEngine;

/// <summary>
/// Holds the sprite tables for the scene, set up on the "SpriteManager" object. Hero sprites are
/// indexed by hero id (0 is the back of a hero card), card sprites by card id - 1.
/// </summary>
public class Cita_SpriteManager : MonoBehaviour
{
    public Sprite[] heroSprites;
    public Sprite[] cardSprites;
    public Sprite bgBuildCardSelf;  //本人空建筑位

    private static Cita_SpriteManager instance;

    public static Cita_SpriteManager Instance()
    {
        if (instance == null && GameObject.Find("SpriteManager") != null)
        {
            instance = GameObject.Find("SpriteManager").GetComponent<Cita_SpriteManager>();
        }
        return instance;
    }

    public Sprite GetHeroSprite(int heroid)
    {
        return heroSprites[heroid];
    }

    public Sprite GetCardSprite(int cardid)
    {
        return cardSprites[cardid - 1];
    }

    public Sprite GetBgBuildCardSelf()
    {
        return bgBuildCardSelf;
    }
}
