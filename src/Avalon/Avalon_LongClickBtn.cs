/*
 * Shows a round's vote summary while its round marker is held down and removes it on release. This
 * object's sibling index selects the entry in Avalon_Data.actionresults, and an entry whose
 * issucess is 0 shows nothing. The panel is created from panelActionVoteResultGray under the game
 * root with isDestroy false, so it stays until OnPointerUp destroys it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Avalon
{
	public class Avalon_LongClickBtn : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{

		private GameObject prefab;

		public void OnPointerDown(PointerEventData eventData)
		{
            Debug.Log("OnPointerDown");
			// The marker's sibling index doubles as the round index, so markers must sit in round
			// order and number no more than the actionresults entries.
			int roundIndex = transform.GetSiblingIndex();
			ActionResult ar = Avalon_Data.Instance().actionresults[roundIndex];

			if (ar.issucess == 0)
			{
				//round not start.return
				return;
			}

			prefab = Instantiate(Avalon_GameRootControl.Instance().panelActionVoteResultGray, Avalon_GameRootControl.Instance().transform, false);
			prefab.name = Avalon_GameRootControl.Instance().panelActionVoteResultGray.name;

			string text1 = string.Format("第{0}局", ar.round);

			// Member and maker indexes are zero-based and shown one-based; for example,
			// membersIndex {0,2,3} with makerIndex 1 reads "2号玩家提议由 1,3,4号玩家组成队伍".
			var sortedList = new System.Collections.Generic.List<int>(ar.membersIndex);
			for (int i = 0; i < sortedList.Count; i++)
			{
				sortedList[i] = sortedList[i] + 1;
			}
			string[] array = System.Array.ConvertAll<int, string>(sortedList.ToArray(), delegate (int i) { return i.ToString(); });
			string members = string.Join(",", array);
			string text2 = string.Format("{0}号玩家提议由\n{1}号玩家组成队伍", ar.makerIndex + 1, members);

			string text3 = string.Format("赞成：{0}， 反对：{1}", ar.agreeCount, ar.disagreeCount);

			string detailText = string.Format("{0}\n{1}\n{2}", text1, text2, text3);
			prefab.GetComponent<Avalon_PanelActionVoteResult>().ShowPanel(ar.issucess, detailText, null, false);
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			if (prefab != null)
			{
				Destroy(prefab.gameObject);
			}
		}
	}
}
