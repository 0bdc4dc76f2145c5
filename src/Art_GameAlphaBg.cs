/*
 * Provides a full-screen background under the Canvas that is shown or hidden by toggling its
 * GameObject, reached through a lazily cached static lookup.
 */
using UnityEngine;
using UnityEngine.UI;

public class Art_GameAlphaBg : MonoBehaviour
{
    private static Art_GameAlphaBg instance = null;

    public static Art_GameAlphaBg Instance()
    {
        // The search runs only while nothing is cached, so a missing Canvas yields null and is
        // retried on the next call.
        if (instance == null)
        {
            GameObject obj = GameObject.Find("Canvas");
            if (obj != null)
            {
                instance = obj.transform.Find("GameAlphaBg").GetComponent<Art_GameAlphaBg>();
            }
        }
        return instance;
    }

    public void SetActive(bool isShow)
    {
        this.gameObject.SetActive(isShow);
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void Dismiss()
    {
        this.gameObject.SetActive(false);
    }
}
