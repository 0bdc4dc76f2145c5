/*
 * Slides a card-guess panel into view, reports the picked card code or a cancel, and slides it
 * back out. Showing adds a Canvas layer (sorting order 21) and a GraphicRaycaster so the panel
 * draws and takes input above the table; hiding removes both once its slide ends. Showing, hiding
 * and card clicks do nothing while LLData.Instance().isOpenInteraction is false. isShow turns true
 * only after the show tween finishes, but false as soon as hiding begins.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LLGuardGuessPanel : MonoBehaviour
{
    public System.Action<int> SelectCardCallBack;
    public System.Action CancelCallBack;

    private bool isShow = false;
    /// <summary>
    /// Local Y targets for Mask/BG: 842 is the hidden spot and -26 the shown spot; DOLocalMove also
    /// sets X and Z to 0.
    /// </summary>
    private int upPos = 842;
    private int downPos = -26;

    void Start()
    {
    }
    
    public bool CheckGuessPanelIsShow()
    {
        return isShow;
    }
    
    public void ShowGuessPanel(System.Action ShowCallBack = null)
    {
        if (!LLData.Instance().isOpenInteraction)
        {
            return;
        }
        
        Canvas c = LLGame.GetLLGameScript().AddLayer(transform);
        c.sortingOrder = 21;

        LLGame.GetLLGameScript().AddGraphicRaycaster(transform);
        
        this.gameObject.SetActive(true);
        transform.Find("Mask/BG").DOLocalMove(Vector3.up * downPos, 1).OnComplete(() => 
        {
            this.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
            isShow = true;
            
            if (ShowCallBack != null)
            {
                ShowCallBack();
            }
        });
    }

    public void HideGuessPanel(System.Action HideCallBack = null)
    {
        if (!LLData.Instance().isOpenInteraction)
        {
            return;
        }
        
        // Input is blocked before the slide starts, so the panel takes no clicks while leaving.
        this.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
        isShow = false;
        
        transform.Find("Mask/BG").DOLocalMove(Vector3.up * upPos, 1).OnComplete(() => 
        {
            // The GraphicRaycaster is removed before the Canvas because it requires a Canvas on
            // the same object.
            if (this.gameObject.GetComponent<GraphicRaycaster>() != null)
            {
                DestroyImmediate(this.gameObject.GetComponent<GraphicRaycaster>());
            }
            
            if (this.gameObject.GetComponent<Canvas>() != null)
            {
                DestroyImmediate(this.gameObject.GetComponent<Canvas>());
            }
            
            transform.gameObject.SetActive(false);
            
            if (HideCallBack != null)
            {
                HideCallBack();
            }
        });
    }
    
    
    public void CardClick(int cardCode)
    {
        if (!LLData.Instance().isOpenInteraction)
        {
            return;
        }
        
        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.popWindowClick);
        
        HideGuessPanel(() =>
        {
            SelectCardCallBack(cardCode);
        });
    }
    
    public void CancelClick()
    {
        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.returnButtonClick);
        // When isOpenInteraction is false, HideGuessPanel returns at once, so the sound plays but
        // the panel stays and CancelCallBack never runs.
        HideGuessPanel(CancelCallBack);
    }
}
