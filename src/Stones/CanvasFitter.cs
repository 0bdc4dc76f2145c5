/*
 * Keeps the screen awake, forces landscape, sets the canvas scaler's match mode from the screen's
 * aspect, and restores a resolution saved per orientation. Awake does the restoring, and Update
 * records any change every three seconds. The two share curWidth and curHeight, and both use the
 * same PlayerPrefs keys chosen by the current orientation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LitJson;
namespace Stones
{
    public class CanvasFitter : MonoBehaviour
    {
        float fScreenTime;
        int curWidth;
        int curHeight;

        void Awake()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            SysInfo.SetScreenOrientation(ScreenOrientation.LandscapeLeft);//横屏
            int w = 0;
            int h = 0;
            // Puts the longer side in w and the shorter in h, so the ratio below does not depend
            // on the orientation at startup.
            if (Screen.width > Screen.height)
            {
                w = Screen.width;
                h = Screen.height;
            }
            else 
            {
                w = Screen.height;
                h = Screen.width;
            }
            var ratio = ((float)h)/((float)w);
            // Example: 1536x2048 gives 0.75, above 750/1334 (about 0.562), so the scaler matches
            // width; 1080x2400 gives 0.45 and leaves the setting unchanged.
            if (ratio > 750f / 1334f) 
            {
                GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
            }

            if (CommonFunc.IsScreenOrientPortrait())
            { 
				curWidth = PlayerPrefs.GetInt ("PortraitWidth", 750);
                curHeight = PlayerPrefs.GetInt("PortraitHeight", 1334);
            }
            else
            { 
                curWidth = PlayerPrefs.GetInt("LandscapeWidth", 1334);
                curHeight = PlayerPrefs.GetInt("LandscapeHeight", 750);
            }
            // Keeps the current full-screen flag and only changes the size.
            Screen.SetResolution(curWidth, curHeight, Screen.fullScreen);
        }

        void Update()
        {
            fScreenTime += Time.deltaTime;
            if (fScreenTime > 3f)
            {
                // Subtracting 3 instead of resetting to zero keeps the leftover time, so the
                // checks stay about three seconds apart.
                fScreenTime -= 3f;
                // Writes only when the size changed, under the keys for the orientation in effect
                // at this check.
                if (curWidth != Screen.width)
                {
                    curWidth = Screen.width;
                    if (CommonFunc.IsScreenOrientPortrait ()) {
						PlayerPrefs.SetInt ("PortraitWidth", curWidth);
					} else {
						PlayerPrefs.SetInt ("LandscapeWidth", curWidth);
					}
                }
                if (curHeight != Screen.height)
                {
                    curHeight = Screen.height;
                    if (CommonFunc.IsScreenOrientPortrait ()) {
						PlayerPrefs.SetInt ("PortraitHeight", curHeight);
					} else {
						PlayerPrefs.SetInt ("LandscapeHeight", curHeight);
					}
                }
            }
        }
    }
}
