/*
 * Shows a chat bubble whose background widens to fit the message, holds, shrinks back and destroys
 * itself; OnDestroy then fires ondestroy.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LLMessageBox : MonoBehaviour
{
    public System.Action ondestroy;

    private readonly int maxWidth = 750;
    private readonly int fitWidth = 300;
    private readonly Vector2 startSize = new Vector2(100, 126);

    public void ShowLLMessageBox(string message, bool bHasMessageWaiting)
    {
        // 表情滞留时间
        float duringTime = 0.5f;
        // Each phase lasts 0.5 s, or 0.25 s when another message waits; the hold lasts three
        // phases, so the bubble lives 2.5 s or 1.25 s.
        if (bHasMessageWaiting)
        {
            duringTime = duringTime / 2;
        }
        Text text = transform.Find("ImageMask/Text").GetComponent<Text>();
        text.text = message;
        int messageWidth = CommonFunc.CalculateLengthOfText(message, text);
        
        text.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, messageWidth); // 让文字自适应
        
        // 105 is added to the measured text width, and the result is kept within 300..750; e.g.
        // text 100 wide gives 205, which is clamped to 300.
        int targetWidth = messageWidth + 105;
        targetWidth = Mathf.Clamp(targetWidth, fitWidth, maxWidth);
        RectTransform rect = GetComponent<RectTransform>();
        // 底框显示
        rect.DOSizeDelta(new Vector2(targetWidth, startSize.y), duringTime).SetEase(Ease.Linear).OnComplete(() =>
        {
            //底框隐藏
            rect.DOSizeDelta(startSize,  duringTime).SetEase(Ease.Linear).SetDelay(duringTime * 3).OnComplete( () =>
                {
                    Destroy(gameObject);
                });
        });
    }

    void OnDestroy()
    {
        if (ondestroy != null)
        {
            ondestroy();
        }
    }
}
