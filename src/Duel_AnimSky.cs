/*
 * Flashes a lightning object with a thunder sound: first 10 seconds after Start, then every 90
 * seconds, each flash lasting 1 second.
 */
using UnityEngine;

public class Duel_AnimSky : MonoBehaviour {

    public GameObject lightGameObject;
    public AudioSource thunderAudio;

	// Use this for initialization
	void Start () {
        InvokeRepeating("StartToLight", 10, 90);
	}

    private void StartToLight()
    {
        lightGameObject.SetActive(true);
        Duel_AudioManager.Instance.PlaySelfAudioSourceOneShot(thunderAudio);
        // The flash is switched off after one second.
        Invoke("LightFinish", 1);
    }

    private void LightFinish()
    {
        lightGameObject.SetActive(false);
    }


}
