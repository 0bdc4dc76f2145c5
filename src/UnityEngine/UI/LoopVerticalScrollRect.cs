/*
 * Vertical form of LoopScrollRect: it measures items along y and adds or removes items at the top
 * and bottom. Items are added while the view reaches past the content, and removed only once the
 * content reaches more than threshold past the view, so an edge item is not added and removed on
 * alternate frames.
 */
using UnityEngine;

namespace UnityEngine.UI
{
	[AddComponentMenu("UI/Loop Vertical Scroll Rect", 51)]
	[DisallowMultipleComponent]
	public class LoopVerticalScrollRect : LoopScrollRect
	{
		/// <summary>
		/// An item's size is its height plus spacing. A grid uses its fixed cell height, otherwise
		/// the item's preferred layout height.
		/// </summary>
		protected override float GetSize (RectTransform item)
		{
			float size = contentSpacing;
			if (m_GridLayout != null)
			{
				size += m_GridLayout.cellSize.y;
			}
			else
			{
				size += LayoutUtility.GetPreferredHeight (item);
			}
			return size;
		}

		protected override float GetDimension (Vector2 vector)
		{
			return vector.y;
		}

		protected override Vector2 GetVector (float value)
		{
			return new Vector2 (0, value);
		}

		protected override void Awake ()
		{
			base.Awake ();

			// A negative sign is set here for vertical scrolling. Grid content must use a fixed
			// column count.
			directionSign = -1;
			GridLayoutGroup layout = content.GetComponent<GridLayoutGroup>();
			if (layout != null && layout.constraint != GridLayoutGroup.Constraint.FixedColumnCount)
			{
				Debug.LogError("[LoopHorizontalScrollRect] unsupported GridLayoutGroup constraint");
			}
		}

		/// <summary>
		/// Returns true when any item was added or removed.
		/// </summary>
		protected override bool UpdateItems (Bounds viewBounds, Bounds contentBounds)
		{
			bool changed = false;
			if (viewBounds.min.y < contentBounds.min.y)
			{
				// add to bottom
				float size = NewItemAtEnd();
				float totalSize = size;
				// Keeps adding until the new items cover the gap; a zero size stops the loop. For
				// example, with view min -500, content min -450 and items of 30, two items are
				// added (totals 30, then 60).
				while (size > 0 && viewBounds.min.y < contentBounds.min.y - totalSize)
				{
					size = NewItemAtEnd();
					totalSize += size;
				}
				if (totalSize > 0)
				{
					changed = true;
				}
			}
			else if (viewBounds.min.y > contentBounds.min.y + threshold)
			{
				// remove from bottom
				float size = DeleteItemAtEnd();
				float totalSize = size;
				// Removal also stops on a zero size, and only sizes beyond threshold are trimmed.
				while (size > 0 && viewBounds.min.y > contentBounds.min.y + threshold + totalSize)
				{
					size = DeleteItemAtEnd();
					totalSize += size;
				}
				if (totalSize > 0)
				{
					changed = true;
				}
			}
			if (viewBounds.max.y > contentBounds.max.y)
			{
				// add to top
				float size = NewItemAtStart();
				float totalSize = size;
				while (size > 0 && viewBounds.max.y > contentBounds.max.y + totalSize)
				{
					size = NewItemAtStart();
					totalSize += size;
				}
				if (totalSize > 0)
				{
					changed = true;
				}
			}
			else if (viewBounds.max.y < contentBounds.max.y - threshold)
			{
				// remove from top
				float size = DeleteItemAtStart();
				float totalSize = size;
				while (size > 0 && viewBounds.max.y < contentBounds.max.y - threshold - totalSize)
				{
					size = DeleteItemAtStart();
					totalSize += size;
				}
				if (totalSize > 0)
				{
					changed = true;
				}
			}
			return changed;
		}
	}
}
