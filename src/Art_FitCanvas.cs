/*
 * On Awake, keeps the app running in the background, stops screen sleep, forces left landscape and
 * makes this GameObject's CanvasScaler match height fully.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 适配的Canvas
/// </summary>
public class Art_FitCanvas : MonoBehaviour {

    private void Awake() {
        Application.runInBackground = true;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        SysInfo.SetScreenOrientation(ScreenOrientation.LandscapeLeft);
        GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
    }
}
