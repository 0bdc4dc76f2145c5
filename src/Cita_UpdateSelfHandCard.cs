/*
 * Shows the local hand as a row of card objects and tracks which are selected, by position in the
 * sorted list. Refresh_HandCardView sorts the ids, rebuilds the children and clears the selection.
 * Clicks come back through OnSelectedCard, which raises a selected card 20 units and lowers it on
 * deselect, following the rule for selectedType. GetSelectedIds maps the stored positions back to
 * card ids.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Cita_UpdateSelfHandCard : MonoBehaviour
{
    /// <summary>
    /// Positions into cardIds, not card ids themselves.
    /// </summary>
    private List<int> selectedIndexs = new List<int>();

    private List<int> cardIds = new List<int>();

    private Cita_HandCardSelectedType selectedType = Cita_HandCardSelectedType.Type_Build;

    public void Refresh_HandCardView(List<int> cardIds)
    {
        if (cardIds != null && cardIds.Count >= 0)
        {
            // Sorts the caller's list in place, ascending; e.g. [7,3,5] becomes [3,5,7] and card 3
            // gets index 0.
            cardIds.Sort((int x, int y) => x.CompareTo(y));
            base.transform.GetComponent<HorizontalLayoutGroup>().enabled = true;
            for (int i = 0; i < base.transform.childCount; i++)
            {
                UnityEngine.Object.Destroy(base.transform.GetChild(i).gameObject);
            }
            this.cardIds.Clear();
            this.cardIds.AddRange(cardIds);
            // Indices from before the rebuild no longer apply, so the selection is dropped.
            this.selectedIndexs.Clear();
            for (int j = 0; j < cardIds.Count; j++)
            {
                GameObject gameObject = UnityEngine.Object.Instantiate(Cita_Game.Instance().resourceRoot.prefab_HandCard);
                Transform transform = GameObject.Find("Canvas/").transform;
                // Multiplies the prefab's scale by the Canvas root's scale, axis by axis.
                gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x * transform.localScale.x, gameObject.transform.localScale.y * transform.localScale.y, gameObject.transform.localScale.z * transform.localScale.z);
                gameObject.transform.SetParent(base.transform);
                gameObject.transform.Find("Image").GetComponent<Image>().sprite = Cita_SpriteManager.Instance().GetCardSprite(cardIds[j]);
                gameObject.GetComponent<Cita_HandCard>().OnPointerUp(null);
                // Each card gets its index j and reports clicks to OnSelectedCard.
                gameObject.GetComponent<Cita_HandCard>().Init(j, new Cita_HandCard.EventOnClickedSelect(this.OnSelectedCard));
            }
        }
    }

    public void OnSelectedCard(int index)
    {
        if (index > -1)
        {
            // Build and abandon allow at most one card: clicking another card moves the selection,
            // and clicking the selected card clears it.
            if (this.selectedType == Cita_HandCardSelectedType.Type_Build || this.selectedType == Cita_HandCardSelectedType.Type_AbandonCard)
            {
                if (this.selectedIndexs.Count == 0)
                {
                    this.selectedIndexs.Add(index);
                    this.UpdateSelectedCardView(index, false);
                }
                else if (this.selectedIndexs.Count == 1)
                {
                    if (!this.selectedIndexs.Contains(index))
                    {
                        this.UpdateSelectedCardView(this.selectedIndexs[0], true);
                        this.selectedIndexs.Clear();
                        this.selectedIndexs.Add(index);
                        this.UpdateSelectedCardView(index, false);
                    }
                    else
                    {
                        this.selectedIndexs.Clear();
                        this.UpdateSelectedCardView(index, true);
                    }
                }
            }
            else if (this.selectedType == Cita_HandCardSelectedType.Type_Reset)
            {
                // Reset toggles each card on its own, so any number can be selected.
                if (this.selectedIndexs.Contains(index))
                {
                    this.selectedIndexs.Remove(index);
                    this.UpdateSelectedCardView(index, true);
                }
                else
                {
                    this.selectedIndexs.Add(index);
                    this.UpdateSelectedCardView(index, false);
                }
            }
        }
    }

    private void UpdateSelectedCardView(int index, bool isReset)
    {
        if (index >= 0 && index < base.transform.childCount)
        {
            RectTransform component = base.transform.GetChild(index).GetComponent<RectTransform>();
            // Moves relative to the current position, so each raise must be matched by one
            // lowering to put the card back in its row.
            component.anchoredPosition = new Vector2(component.anchoredPosition.x, component.anchoredPosition.y + ((!isReset) ? 20f : -20f));
        }
    }

    public void SetSelectedStatus(Cita_HandCardSelectedType selectedType)
    {
        // Rebuilds from a copy because the rebuild clears cardIds before refilling it from its
        // argument; this also clears the selection.
        this.selectedType = selectedType;
        List<int> list = new List<int>();
        list.AddRange(this.cardIds);
        this.Refresh_HandCardView(list);
    }

    public List<int> GetSelectedIds()
    {
        List<int> list = new List<int>();
        if (this.selectedIndexs.Count > 0 && this.cardIds.Count > 0)
        {
            foreach (int num in this.selectedIndexs)
            {
                // Positions outside the current hand are skipped; e.g. selection [2] with cardIds
                // [3,5,7] yields [7].
                if (num >= 0 && num < this.cardIds.Count)
                {
                    list.Add(this.cardIds[num]);
                }
            }
        }
        return list;
    }
}
