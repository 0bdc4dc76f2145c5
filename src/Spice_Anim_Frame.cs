using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Frame-by-frame animation on the object's Image: play_once shows each sprite of frames in turn,
/// frameTime apart, then calls the finish event.
/// </summary>
public class Spice_Anim_Frame : MonoBehaviour
{
    public delegate void EventOnAnimFinish();

    public Sprite[] frames;
    public float frameTime = 0.1f;

    private Coroutine playing = null;

    public void play_once(EventOnAnimFinish eventOnAnimFinish = null)
    {
        if (playing != null)
        {
            StopCoroutine(playing);
        }
        playing = StartCoroutine(PlayOnce(eventOnAnimFinish));
    }

    private IEnumerator PlayOnce(EventOnAnimFinish eventOnAnimFinish)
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
        playing = null;
        if (eventOnAnimFinish != null)
        {
            eventOnAnimFinish();
        }
    }
}
