/*
 * Full-screen image effect that blits the camera image through a shader, with two textures and a
 * _Scale that rises and falls over time. time restarts at 0 on enable and grows by twice the frame
 * delta, so _Scale = 20 × (1 − cos time) goes 0, 40, 0 over about 3.14 s.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class OverTurnEffect : PostEffectsBase
{
    public Shader briSatConShader;
	private Material briSatConMaterial;

	public Texture2D bg;
	public Texture2D icon;

	private float time;
	private float timeScale = 2;

	public Material material 
	{
		get 
		{
			briSatConMaterial = CheckShaderAndCreateMaterial(briSatConShader, briSatConMaterial);
			return briSatConMaterial;
		}
	}

	void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
		time+= Time.deltaTime * timeScale;

		if (material != null) 
		{
			// Peaks at 40 when time reaches π, about 1.57 s after enabling.
			material.SetFloat("_Scale", 20 * (1-Mathf.Cos(time) ));
			material.SetTexture("_BgTex", bg);
			material.SetTexture("_IconTex", icon);

			Graphics.Blit(src, dest, material);
		} else 
		{
			// Without a usable material the image is copied unchanged.
			Graphics.Blit(src, dest);
		}
	}

	void OnEnable()
	{
		time = 0;
	}

	public static void StartOverTurnEffect(System.Action middleCallback, System.Action lastcallback)
	{
		// Runs both callbacks at once, middle first, with no effect or delay.
		middleCallback?.Invoke();
		lastcallback?.Invoke();
	}

	void ActionCallback(System.Action middleCallback, System.Action lastcallback)
	{
		if(middleCallback!=null)
        {
			// π / timeScale seconds lands at the _Scale peak and 2π / timeScale at its return to
			// 0, where the component disables itself.
			StartCoroutine(ICallback(middleCallback, (Mathf.PI / timeScale), true));
        }

        if (lastcallback != null)
        {
			StartCoroutine(ICallback(lastcallback, (Mathf.PI * 2 / timeScale), false));
        }     
	}

    IEnumerator ICallback(System.Action callback, float v, bool enable)
    {
		yield return new WaitForSeconds(v);
		callback();
		if(!enable)
        {
			this.enabled = false;
        }
    }
}
