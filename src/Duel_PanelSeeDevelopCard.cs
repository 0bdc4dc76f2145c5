/*
 * Pops up one development card, setting its light sprite and its description for an id and telling
 * Duel_Game that a card panel is open. Closing hides the panel and reports that it is closed
 * again, and ids of zero or below leave the panel untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public class Duel_PanelSeeDevelopCard : MonoBehaviour
{
    [SerializeField]
    private Text textDescription;


    public void ShowDevelopCard(int cardid)
    {
        if (cardid <= 0)
            return;
        gameObject.SetActive(true);
        Image image = transform.Find("Content/Image").GetComponent<Image>();
        image.sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteDevelopLight(cardid);
        textDescription.text = Duel_Create_DevelopCard.Instance().GetDevelopCardData(cardid).description;
        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(true);
    }

    public void OnClick_Close()
    {
        Dismiss();
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(false);
    }

    private void Dismiss()
    {
        gameObject.SetActive(false);
    }
}
