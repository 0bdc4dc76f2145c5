/*
 * Shows one emoji image with a matching sound for an auction outcome, through a singleton found at
 * Canvas/PanelEmoji. ShowEmoji picks the sprite and sound by type. Only the union emoji hides
 * itself, after three seconds; the others stay until Dismiss is called.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Art_PanelEmoji : MonoBehaviour
{
    public Sprite[] spriteEmoji;
    public Image imageEmoji;

    /// <summary>
    /// Cleared in OnDestroy, so a new scene looks the panel up again instead of keeping a destroyed
    /// reference.
    /// </summary>
    private static Art_PanelEmoji instance = null;
    public static Art_PanelEmoji Instance()
    {
        if(instance == null)
        {
            // Returns null when no Canvas exists, and tries again on the next call.
            if (GameObject.Find("Canvas")!=null)
                instance = GameObject.Find("Canvas/PanelEmoji").GetComponent<Art_PanelEmoji>();
        }

        return instance;
    }

    private void Awake()
    {
        Instance();
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public void ShowEmoji(Art_EmojiType type)
    {
        switch (type)
        {
            case Art_EmojiType.SELL_SUCCESS:
                imageEmoji.sprite = spriteEmoji[0];
                Art_AudioManager.Instance.PlayGameSound("Sound_Emoji_SellSuccess");
                break;
            case Art_EmojiType.BUY_SUCCESS:
                imageEmoji.sprite = spriteEmoji[1];
                Art_AudioManager.Instance.PlayGameSound("Sound_Emoji_BuySuccess");
                break;
            case Art_EmojiType.CARD_UNION:
                imageEmoji.sprite = spriteEmoji[2];
                Art_AudioManager.Instance.PlayAnimSound("Sound_Emoji_BidUnion");
                StartCoroutine(ClosedEmoji());
                break;
            case Art_EmojiType.BUY_FAIL:
                // Integer Random.Range leaves out its upper bound, so the index runs from
                // INT_THREE up to 4. spriteEmoji therefore needs at least five sprites. The lowest
                // index plays the buy-fail sound and any other plays the frantic one.
                int mutations = UnityEngine.Random.Range(Art_GlobalNumValues.INT_THREE, 5);
                imageEmoji.sprite = spriteEmoji[mutations];
                if (mutations == Art_GlobalNumValues.INT_THREE)
                {
                    Art_AudioManager.Instance.PlayGameSound("Sound_Emoji_BuyFail");
                }
                else
                {
                    Art_AudioManager.Instance.PlayGameSound("Sound_Emoji_Frantic");
                }
                break;
        }

        // Runs for every type; a type not handled above keeps whatever sprite was shown before.
        imageEmoji.gameObject.SetActive(true);
    }

    private IEnumerator ClosedEmoji()
    {
        yield return new WaitForSeconds(3f);

        Dismiss();
    }

    public void Dismiss()
    {
        imageEmoji.gameObject.SetActive(false);
    }
}
