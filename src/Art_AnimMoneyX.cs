using UnityEngine;

/// <summary>
/// 筹码倍率动画
/// </summary>
public class Art_AnimMoneyX : MonoBehaviour {

    /// <summary>
    /// n个10倍
    /// </summary>
    public GameObject[] objectMoney10s;

    /// <summary>
    /// n个1倍
    /// </summary>
    public GameObject[] objectMoneyXs;

    /// <summary>
    /// 乘
    /// </summary>
    public Transform transformMoneyX;

	/// <summary>
	/// 初始化倍数
	/// </summary>
	/// <param name="num">卡片价格</param>
	public void Init(int num){
        // The price splits into tens and units, e.g. 37 shows three 10-chips and seven 1-chips.
        int tens = num / 10;
        int units = num % 10;

        for (int i1 = 0; i1 < objectMoney10s.Length; i1++)
        {
            if (i1 < tens)
            {
                objectMoney10s[i1].SetActive(true);
            }
            else
            {
                objectMoney10s[i1].SetActive(false);
            }
        }

        for (int i1 = 0; i1 < objectMoneyXs.Length; i1++)
        {
            if (i1 < units)
            {
                objectMoneyXs[i1].SetActive(true);
            }
            else
            {
                objectMoneyXs[i1].SetActive(false);
            }
        }

        // The multiply sign is moved under the parent of the first unused 10-chip, so
        // objectMoney10s needs at least tens + 1 entries; at zero tens it sits with the first one.
        if (tens > 0 && tens < 6)
        {
            transformMoneyX.gameObject.SetActive(true);
            transformMoneyX.SetParent(objectMoney10s[tens].transform.parent);
            transformMoneyX.localPosition = Vector3.one;
        }
        else if (tens == 0 && units > 0)
        {
            transformMoneyX.gameObject.SetActive(true);
            transformMoneyX.SetParent(objectMoney10s[0].transform.parent);
            transformMoneyX.localPosition = Vector3.one;
        }
        else
        {
            // A price of zero, or 60 and above, hides the multiply sign.
            transformMoneyX.gameObject.SetActive(false);
        }
    }
}
