using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Saboteur
{
    /// <summary>
    /// A player's seat. While it is offered (OnClickCallback set) a click reports the seat index;
    /// otherwise it opens the gift dialog for that player.
    /// </summary>
    public class Saboteur_PlayerItem : MonoBehaviour, IPointerClickHandler
    {
        public Action<int> OnClickCallback;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (OnClickCallback != null)
            {
                OnClickCallback(transform.GetSiblingIndex());
                return;
            }
            var room = NetManager.Instance().userData.roomMemberDataList;
            int index = transform.GetSiblingIndex();
            if (index < room.Count)
            {
                CommonFunc.ShowGiftDlg("/Canvas/GameRoot", room[index].userid);
            }
        }
    }
}
