using UnityEngine;

/// <summary>
/// Drag input of an EnhanceScrollView for world (non-UGUI) input; the view turns it off with
/// EnableDrag(false).
/// </summary>
public class EnhanceScrollViewDragController : MonoBehaviour
{
}
