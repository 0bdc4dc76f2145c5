/*
 * Offers the cards sent for a pick. Show copies the ids into the first image slots and hides the
 * rest. Clicking one sends that card id as the pick and closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 拿牌：从发来的牌中选择一张加入手牌，其余的弃置
/// </summary>
public class Cita_PanelSelectCard : MonoBehaviour
{
    //可选的牌，按顺序显示发来的牌
    [SerializeField]
    private Image[] imageCards;

    private List<int> cards = new List<int>();

    public void Show(List<int> cards)
    {
        this.cards.Clear();
        this.cards.AddRange(cards);
        for (int i = 0; i < imageCards.Length; i++)
        {
            if (i < cards.Count)
            {
                imageCards[i].sprite = Cita_SpriteManager.Instance().GetCardSprite(cards[i]);
                imageCards[i].gameObject.SetActive(true);
            }
            else
            {
                imageCards[i].gameObject.SetActive(false);
            }
        }
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 点击第index张牌
    /// </summary>
    public void OnClickedCard(int index)
    {
        // Clicks on slots without a card are ignored, so only an offered id can be sent.
        if (index < 0 || index >= cards.Count)
        {
            return;
        }
        Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
        Cita_Game_SendMessage.Instance().SendPlayerActionPickCardComplete(cards[index]);
        // Closed right after the send, so the pick goes out at most once per Show.
        Dismiss();
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }
}
