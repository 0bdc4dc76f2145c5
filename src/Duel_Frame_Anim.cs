using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Frame animation on an Image: shows the frames one after another.
/// </summary>
public class Duel_Frame_Anim : MonoBehaviour
{
    public Sprite[] frames;
    /// <summary>
    /// 每帧时间
    /// </summary>
    public float frameTime = 0.05f;

    /// <summary>
    /// Plays the frames once, then calls back.
    /// </summary>
    public void play_once(Action callback)
    {
        StopAllCoroutines();
        StartCoroutine(PlayOnce(callback));
    }

    IEnumerator PlayOnce(Action callback)
    {
        Image image = GetComponent<Image>();
        if (frames != null)
        {
            for (int i = 0; i < frames.Length; i++)
            {
                image.sprite = frames[i];
                yield return new WaitForSeconds(frameTime);
            }
        }
        if (callback != null)
        {
            callback();
        }
    }
}
