/*
 * Persistent singleton that plays the click sound on its AudioSource when NetManager's user data
 * has audio on; Instance() creates it from a Resources prefab when it is missing.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour {

    [SerializeField]
    private AudioClip btn_click;

    private static AudioManager instance = null;

    private AudioSource efxSource;   

    public static AudioManager Instance()
    {
        if (instance == null)
        {
            // Relies on the prefab's Awake running during Instantiate so that instance is set
            // before being returned.
            GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI/AudioManager"));
        }
        return instance;
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
        efxSource = gameObject.GetComponent<AudioSource>();
    }

    public void PlayBtnClick()
    {
        if (NetManager.Instance().userData.audioSwitcher) {
            efxSource.PlayOneShot(btn_click, 1f);
        }
    }
}
