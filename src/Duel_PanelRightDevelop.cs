/*
 * Shows a row of development card images, one per child of this transform, with their ids kept in
 * cardIds and -1 marking an empty slot whose image is hidden. Clicking a slot opens
 * Duel_PanelSeeDevelopCard for that id, and BuildFinished empties every slot that holds the built
 * id.
 */
using UnityEngine;
using UnityEngine.UI;

public class Duel_PanelRightDevelop : MonoBehaviour
{
    [SerializeField]
    private Duel_PanelSeeDevelopCard panelSeeDevolopCard;

    private int[] cardIds = new int[5];

    /// <summary>
    /// Input without exactly five entries is ignored and the earlier ids stay; the passed array
    /// itself is stored, and child i must have a child named "Image" + i.
    /// </summary>
    public void InitCardInfo(int[] cardIds)
    {
        if (cardIds == null || cardIds.Length != 5)
        {
            return;
        }
        this.cardIds = cardIds;
        for (int index = 0; index < transform.childCount; ++index)
        {
            var imageItem = transform.GetChild(index).Find("Image" + index).GetComponent<Image>();
            if (cardIds[index]!=-1)
            {
                imageItem.gameObject.SetActive(true);
                imageItem.sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteDevelop(cardIds[index]);
            }
            else
            {
                imageItem.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The click sound plays even for an out-of-range index; an empty slot passes -1, which
    /// ShowDevelopCard ignores because it rejects ids of zero or below.
    /// </summary>
    public void OnClickListener(int index)
    {
        if (index>=0 && index<cardIds.Length)
        {
            panelSeeDevolopCard.ShowDevelopCard(cardIds[index]);
        }
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }

    /// <summary>
    /// Every slot holding the id is cleared, not only the first, and its entry becomes -1 so later
    /// clicks on it open nothing.
    /// </summary>
    public void BuildFinished(int cardId)
    {
        if (cardId<=0)
        {
            return;
        }
        for (int index = 0; index < cardIds.Length; ++index)
        {
            if (cardId==cardIds[index])
            {
                transform.GetChild(index).Find("Image" + index).gameObject.SetActive(false);
                cardIds[index] = -1;
            }
        }

    }




}
