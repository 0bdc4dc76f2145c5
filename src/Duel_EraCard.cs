using UnityEngine;

/// <summary>
/// An era card on the table, drawn by its SpriteRenderer face up or face down.
/// </summary>
public class Duel_EraCard : MonoBehaviour
{
    private Duel_EraCard_Data cardData;
    private Sprite spriteFront;
    private Sprite spriteBack;
    private bool isDisplayFront;

    public void SetCardData(Duel_EraCard_Data cardData)
    {
        this.cardData = cardData;
    }

    public Duel_EraCard_Data GetCardData()
    {
        return cardData;
    }

    public void SetCardSprites(Sprite front, Sprite back)
    {
        spriteFront = front;
        spriteBack = back;
        DisplayFront(isDisplayFront);
    }

    public void DisplayFront(bool isFront)
    {
        isDisplayFront = isFront;
        GetComponent<SpriteRenderer>().sprite = isFront ? spriteFront : spriteBack;
    }

    public bool IsDisplayFront()
    {
        return isDisplayFront;
    }
}
