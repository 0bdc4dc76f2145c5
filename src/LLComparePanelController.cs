using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Baron's comparison: shows which of the two cards is higher for a moment, then closes itself
/// and runs callback.
/// </summary>
public class LLComparePanelController : MonoBehaviour
{
    public Action callback;

    //比牌结果显示时间
    public float showTime = 1.5f;

    public void ShowCompare(int cardCode, int toCardCode, Transform leftTrans, Transform rightTrans)
    {
        Transform result = transform.Find("Result");
        result.position = (leftTrans.position + rightTrans.position) / 2;
        string sign = cardCode > toCardCode ? ">" : (cardCode < toCardCode ? "<" : "=");
        result.Find("Text").GetComponent<Text>().text = sign;
        StartCoroutine(CloseCompare());
    }

    IEnumerator CloseCompare()
    {
        yield return new WaitForSeconds(showTime);
        Destroy(gameObject);
        if (callback != null)
        {
            callback();
        }
    }
}
