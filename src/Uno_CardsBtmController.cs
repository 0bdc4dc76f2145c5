/*
 * Lays out the bottom hand cards in a row centred on this object, spacing them to fit its width
 * but never more than fMaxWidth apart.
 */
using UnityEngine;

public class Uno_CardsBtmController : MonoBehaviour
{
	public const float fMaxWidth = 80f;
	private float fWidth = 560f;

	void Awake()
	{
		RectTransform rect = this.transform.GetComponent<RectTransform>();
		fWidth = rect.sizeDelta.x;
	}

	/// <summary>
	/// 初始布局
	/// </summary>
	/// <param name="count"></param>
	public void ArrangeBtmCard(int count)
	{
		if (count == 1)
		{
			this.transform.GetChild(0).localPosition = Vector3.zero;
		}
		else if (count > 1)
		{
			// For example, a width of 560 with 5 cards gives 140, which is capped to 80, so x runs
			// -160, -80, 0, 80, 160; with 10 cards, 560/9 ≈ 62.2 is used as is.
			float disX = fWidth / (count-1);
			if (disX > fMaxWidth)
			{
				disX = fMaxWidth;
			}
			
			for (int i = 0; i<count; i++)
			{
				// 防止出错，结束动画时清空队列
				if (i >= this.transform.childCount)
					break;

				Transform tmp = this.transform.GetChild(i);
				tmp.localPosition = new Vector3((i - 0.5f*(count-1))*disX, 0f, 0f);
				tmp.GetComponent<Uno_CardInHand>().SetOriginPos(tmp.localPosition);
			}
		}
	}


	/// <summary>
    /// 计算排好队后最后一张卡牌的位置，如果一个都没有返回0，如果一个就一张返回0
    /// </summary>
    /// <param name="count">排好队的卡牌张数</param>
	public float GetLastCardPosX(int count)
	{
		if (count <= 1)
			return 0;

		float disX = fWidth / (count - 1);
		if (disX > fMaxWidth)
		{
			disX = fMaxWidth;
		}

		return 0.5f * (count - 1) * disX;
	}
}
