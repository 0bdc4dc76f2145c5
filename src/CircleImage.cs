using UnityEngine.UI;

/// <summary>
/// Image that shows its sprite clipped to a circle (round avatars).
/// </summary>
public class CircleImage : Image
{
}
