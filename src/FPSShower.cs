/*
 * Sets a 60 frames-per-second target and shows the measured rate in Canvas/FPS. The rate is frames
 * counted divided by real time elapsed, recomputed once at least 0.01 seconds have passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSShower : MonoBehaviour
{

    float fFPS;
    float fLastUpdate;
    int nFrameUpdate;
    Text text;
    float fDeltaTime = 0.01f;
    // Use this for initialization
    void Awake()
    {
        Application.targetFrameRate = 60;
    }
	void Start()
	{
		text = GameObject.Find("Canvas/FPS").GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update()
	{
		nFrameUpdate ++;
		if( Time.realtimeSinceStartup - fLastUpdate >= fDeltaTime)
		{
			fFPS = (float)nFrameUpdate / (Time.realtimeSinceStartup - fLastUpdate );
			nFrameUpdate = 0;
			fLastUpdate = Time.realtimeSinceStartup;
		}
		text.text = "FPS: " + (int)fFPS;
    }
}
