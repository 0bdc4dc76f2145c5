/*
 * Captures the screen in two ways: it writes a PNG file into the streaming assets folder, and
 * after the frame has rendered it shows a 200x200 region of a captured texture on the child
 * "Image". The coroutine destroys the previous texture each time so repeated captures do not pile
 * up textures.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;

public class ScreenShotTool : MonoBehaviour
{
	private Texture2D lastTex;
	void Start()
	{

	}

	public void ScreenShot()
	{
		StartCoroutine(RecordFrame());
		ScreenCapture.CaptureScreenshot(Application.streamingAssetsPath + "/ScreenShot.png", 0);
	}

	IEnumerator RecordFrame()
	{
		// CaptureScreenshotAsTexture needs the frame to be fully rendered, hence the wait.
		yield return new WaitForEndOfFrame();

		Texture2D tex = ScreenCapture.CaptureScreenshotAsTexture(1);


		Image img = transform.Find("Image").GetComponent<Image>();
		img.sprite = Sprite.Create(tex, new Rect(200, 200, 200, 200), new Vector2(0.5f, 0.5f));
		if (lastTex != null) Destroy(lastTex);
		lastTex = tex;
	}
}
