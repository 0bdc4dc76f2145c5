using UnityEngine.UI;

/// <summary>
/// RawImage that shows its texture with rounded corners (square avatars).
/// </summary>
public class RectangleImage : RawImage
{
    // 圆角大小，占边长的比例，0为直角
    public float cornerSize = 0.1f;
}
