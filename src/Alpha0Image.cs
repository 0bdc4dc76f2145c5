using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An image that draws nothing but can still catch clicks through raycastTarget, used as a
/// transparent hit area over map tiles and buttons.
/// </summary>
public class Alpha0Image : Image
{
}
