/*
 * Raises the orthographic camera's size at start whenever the visible width (twice the size times
 * the aspect ratio) is under 7.5 world units. For example, at a 0.5625 ratio the size becomes 7.5
 * / 1.125 ≈ 6.67.
 */
using UnityEngine;

public class MNL_GameCamera : MonoBehaviour
{
    private float devWidth = 7.5f;

    // Use this for initialization
	void Start()
	{
        float resH = Screen.height;
		float height = this.GetComponent<Camera>().orthographicSize;
		float ratio = (float)Screen.width*1.0f / (float)Screen.height;
		float width = height * 2f * ratio;
		if(width < devWidth)
		{
			height = devWidth/(2f* ratio);
			this.GetComponent<Camera>().orthographicSize = height;
		}
	}
}
