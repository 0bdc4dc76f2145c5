using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Takes a screenshot of the finished frame, saves it as a PNG and hands its path to
/// Shareaction.
/// </summary>
public class GameUISharePopUp : MonoBehaviour
{
    public event Action<string> Shareaction;

    public void ScreenShot()
    {
        StartCoroutine(CaptureScreen());
    }

    IEnumerator CaptureScreen()
    {
        // The texture can only be captured after the frame has finished rendering.
        yield return new WaitForEndOfFrame();

        Texture2D tex = ScreenCapture.CaptureScreenshotAsTexture(1);
        string imagePath = Application.persistentDataPath + "/ScreenShot.png";
        File.WriteAllBytes(imagePath, tex.EncodeToPNG());
        Destroy(tex);

        if (Shareaction != null)
        {
            Shareaction(imagePath);
        }
    }
}
