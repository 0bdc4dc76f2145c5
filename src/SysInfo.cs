/*
 * Changes the screen orientation and remembers the one it replaced, so it can be turned back.
 */
using UnityEngine;

/// <summary>
/// 屏幕方向切换，记住切换前的方向以便恢复
/// </summary>
public class SysInfo
{
    private static ScreenOrientation lastOrientation = ScreenOrientation.Portrait;

    public static void SetScreenOrientation(ScreenOrientation orientation)
    {
        // Only one step is kept, because a second call overwrites the saved orientation.
        lastOrientation = Screen.orientation;
        Screen.orientation = orientation;
    }

    public static void SetLastScreenOrientation()
    {
        Screen.orientation = lastOrientation;
    }
}
