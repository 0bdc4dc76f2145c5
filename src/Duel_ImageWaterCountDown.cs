/*
 * Animates a timer image. Update cycles the image's sprites at a fixed rate. Play resets the image
 * below its anchor and then moves it up to the avatar image's height over the given time. Stop
 * halts that movement.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Duel_ImageWaterCountDown : MonoBehaviour
{

    public Sprite[] sprites;
    public float speed;

    Image image;
    public GameObject imageAvatar;

    // Use this for initialization
    void Start()
    {
        // Update relies on this Image component being cached here.
        image = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        // The frame index is floor(time × speed) wrapped by the sprite count. With a speed of 10
        // at 2.35 seconds and 8 sprites, 23 mod 8 gives frame 7.
        int i = (int)(Time.time * speed) % sprites.Length;
        image.sprite = sprites[i];
    }

    public void Play(float time)
    {
		// Killing any running move first keeps an earlier Play from competing with the new one.
		this.Stop ();
        // Setting the anchored Y to minus its own height starts the image one full height below
        // its anchor.
        GetComponent<RectTransform>().anchoredPosition = new Vector2(GetComponent<RectTransform>().anchoredPosition.x, -GetComponent<RectTransform>().sizeDelta.y);
        float imageAvatarY = imageAvatar.GetComponent<RectTransform>().position.y;
        // The target takes only the avatar's world Y; X and Z stay at the image's current
        // position.
        Vector3 target = new Vector3(transform.position.x, imageAvatarY, transform.position.z);
        transform.DOMove(target, time);
    }

    public void Stop()
    {
		if (this.transform != null) {
			transform.DOKill();
		}
		
    }
}
