/*
 * Plays a burn-away effect on a UI image: Init gives the image its own material copy, StartDestroy
 * sets a duration and callback, and Update raises _BurnAmount each frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Saboteur_Destroy : MonoBehaviour
{
	private Material material;
	private Action callback;
	private float time;
	private float runningTime;
	private bool burn;

	public void StartDestroy(float time, Action callback)
	{
		this.time = time;
		this.callback = callback;
		runningTime = 0;
		burn = true;
	}

	private void Update()
	{
		if (burn)
		{
			runningTime += Time.deltaTime;
			// Example: with time 2 this reaches 0.5 after one second; at 1 or more the object is
			// destroyed and the callback runs.
			float burnValue = runningTime / time;
			material.SetFloat("_BurnAmount", burnValue);
			if (burnValue >= 1)
			{
				burn = false;
				Destroy(gameObject);
				callback?.Invoke();
			}
		}

	}

	internal void Init()
	{
		if (material == null)
		{
			Image image = GetComponent<Image>();
			material = new Material(image.material);
			image.material = material;
			material.EnableKeyword("_BurnAmount");
			material.SetFloat("_BurnAmount", 0);
		}
	}

	private void OnDestroy()
	{
		if (material != null)
		{
			Destroy(material);
		}
	}
}
