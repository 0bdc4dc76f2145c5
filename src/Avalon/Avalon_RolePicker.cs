/*
 * A radial role picker that opens from a seat's role icon. ShowRolePicker records the icon and its
 * pivot position and adds a blocker that closes the picker without a pick. It asks Avalon_Data for
 * that seat's candidate roles and sends each candidate child along a curved path to a point on a
 * circle, while the picker moves to the world origin and doubles in scale. Picking a child or
 * tapping the blocker calls HideRolePicker, which applies the pick to the seat, plays the paths
 * backwards, runs the callback and destroys the picker. Interaction is enabled only after the open
 * animation ends and is disabled as soon as closing starts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

namespace Avalon
{
	public class Avalon_RolePicker : MonoBehaviour
	{

		GameObject blocker;
		Transform clickedTransfrom;
		System.Action callback;

		float duringTime = 0.5f;
		Vector2 startPosition = Vector2.zero;

		/// <summary>
		/// Keyed by child index, this stores each outward path so HideRolePicker can play it in
		/// reverse.
		/// </summary>
		Dictionary<int, List<Vector3>> pathDic = new Dictionary<int, List<Vector3>>();

		void Start()
		{
			foreach (Transform trans in transform)
			{
				Button btn = trans.GetComponent<Button>();
				if (btn != null)
				{
					btn.onClick.AddListener(() =>
					{
						HideRolePicker(trans.GetSiblingIndex());
					});
				}
			}
		}

		public void ShowRolePicker(Transform clickedTransfrom, System.Action callback)
		{
			this.clickedTransfrom = clickedTransfrom;

			startPosition = Avalon_GameRootControl.Instance().GetPovitPosition(clickedTransfrom);

			this.callback = callback;

			blocker = Avalon_GameRootControl.Instance().CreateBlocker(true, null, () =>
			{
				HideRolePicker(-1);
			});


			transform.SetAsLastSibling();
			Sequence seq = DOTween.Sequence();
			List<int> roles = Avalon_Data.Instance().GetRoleType(clickedTransfrom.parent.GetSiblingIndex());
			transform.Find("ImageTop").GetComponent<Image>().sprite = clickedTransfrom.GetComponent<Image>().sprite;
			List<Vector2> positions = GetPositions(roles.Count);
			for (int i = 0; i < roles.Count; i++)
			{
				// Child k holds role k+1, so role r uses child r-1, and positions[i] is the slot
				// for the i-th candidate.
				Transform child = transform.GetChild(roles[i] - 1);
				child.gameObject.SetActive(true);
				List<Vector3> path = GetPath(positions[i]);
				// Dictionary.Add throws on a repeated key, so the candidate roles must be distinct
				// and ShowRolePicker must run only once per picker.
				pathDic.Add(roles[i] - 1, path);
				seq.Join(child.transform.DOLocalPath(path.ToArray(), duringTime, PathType.Linear, PathMode.Full3D, 10));
			}
			seq.Join(transform.DOMove(Vector3.zero, duringTime));
			seq.Join(transform.DOScale(Vector3.one * 2, duringTime));
			seq.OnComplete(() =>
			{
				transform.GetComponent<CanvasGroup>().interactable = true;
				Debug.Log("show OnComplete");
			});
		}

		public void HideRolePicker(int index)
		{
			Destroy(blocker);
			transform.GetComponent<CanvasGroup>().interactable = false;

			// Index -1 comes from the blocker and means no role is applied.
			if (index != -1)
			{
				Transform child = transform.GetChild(index);
				// The picked child is hidden so it doesn't fly back, and its sprite goes onto
				// ImageTop and the seat through ChangeRole.
				child.gameObject.SetActive(false);
				Sprite sprite = child.GetComponent<Image>().sprite;

				transform.Find("ImageTop").GetComponent<Image>().sprite = sprite;
				clickedTransfrom.parent.GetComponent<Avalon_PlayerItemControl>().ChangeRole(sprite);
			}

			Sequence seq = DOTween.Sequence();
			seq.Join(transform.DOMove(startPosition, duringTime));
			seq.Join(transform.DOScale(Vector3.one, duringTime));
			// The last child is left out. Only children still active are animated back, each
			// reversing its stored path in place and replaying it.
			for (int i = 0; i < transform.childCount - 1; i++)
			{
				Transform child = transform.GetChild(i);
				if (child.gameObject.activeSelf)
				{
					List<Vector3> path = pathDic[i];
					path.Reverse();
					seq.Join(child.transform.DOLocalPath(path.ToArray(), duringTime, PathType.Linear, PathMode.Full3D, 10));
				}
			}
			seq.OnComplete(() =>
			{
				Debug.Log("hide OnComplete");
				if (callback != null)
				{
					callback();
				}
				Destroy(gameObject);
			});
		}

		public List<Vector2> GetPositions(int roleKindCount)
		{
			List<Vector2> list = new List<Vector2>();
			// Integer division: with 3 roles the step is 120°, giving points at 90°, 210° and
			// 330°, the first being (0,100). With 7 roles the step is 51°, so the gap from the
			// last point back to the first is 54°. A count of 0 throws DivideByZeroException.
			int deltaAngle = 360 / roleKindCount;
			int startAngle = 90;
			int radius = 100;
			for (int i = 0; i < roleKindCount; i++)
			{
				list.Add(((Vector2.right * radius) * Mathf.Cos(Mathf.Deg2Rad * startAngle) + Vector2.up * radius * Mathf.Sin(Mathf.Deg2Rad * startAngle)));
				startAngle = startAngle + deltaAngle;
			}

			return list;
		}

		/// <summary>
		/// Builds an 11-point arc from the origin to endPosition, bowed 10 units sideways. For end
		/// (0,100), the cross product gives (-1,0,0), c2 is (10,50,0), and slerping the offsets
		/// (-10,-50) and (-10,50) around c2 yields points from (0,0) through to (0,100).
		/// </summary>
		public List<Vector3> GetPath(Vector2 endPosition)
		{
			Vector3 start3 = Vector3.up * endPosition.y + Vector3.right * endPosition.x;
			Vector3 center = Vector3.Cross(start3, Vector3.back).normalized;
			float radius = 10;
			Vector3 c2 = start3 / 2f - center * radius;
			Vector3 a2 = Vector3.zero - c2;
			Vector3 b2 = start3 - c2;

			List<Vector3> positions = new List<Vector3>();

			for (int i = 0; i <= 10; i++)
			{
				positions.Add(Vector3.Slerp(a2, b2, i * 0.1f) + c2);
			}

			return positions;
		}
	}
}
