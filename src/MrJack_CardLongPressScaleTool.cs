using UnityEngine;

/// <summary>
/// Sits on a small role card (right bar, suspect list). A long press shows the large card over
/// it until the press ends.
/// </summary>
public class MrJack_CardLongPressScaleTool : MonoBehaviour
{
    public ChessUnitKind chessUnitKind;

    private GameObject _largeCard;

    void Start()
    {
        MrJack_LongPressOrClickEventTrigger eventTrigger = GetComponent<MrJack_LongPressOrClickEventTrigger>();

        eventTrigger.onLongPress.AddListener(delegate
        {
            _largeCard = GameObject.Instantiate(MrJack_GameResourcesManager.Instance().GetLargeCardPrefab(chessUnitKind.ToString()));
            _largeCard.transform.SetParent(MrJack_PanelMainUIController.Instance.PanelPopupTip.transform, false);
            _largeCard.transform.position = transform.position;
        });

        eventTrigger.onLongPressEnd.AddListener(delegate
        {
            if (_largeCard != null)
            {
                Destroy(_largeCard);
            }
        });
    }
}
