/*
 * Shows the four stock prices on the market board and animates their rises. Awake finds each
 * slot's mask and price text by transform path and sets up five vertical positions for the
 * scrolling layout. InitStockPrice sets the starting prices. StockPriceRise moves one price up a
 * step, and PlayAnimation slides that slot's layout from the old price's position to the new one
 * before showing the new number.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Manila
{
    public class PanelMarketStockPrice : MonoBehaviour
    {
        // 价格动画遮罩
        private GameObject[] animation_layout = new GameObject[4];
        // 价格涨跌的位置
        private Vector3[] animation_price_pos = new Vector3[5];

        private Text[] textPrice = new Text[4];

        private int[] prices = new int[4];

        public void Awake()
        {
            for (int i = 0; i < animation_layout.Length; i++)
            {
                // Each slot must have StocksPrice/PriceN/mask and
                // StocksPrice/PriceN/TextPriceStockN children, with N from 1 to 4.
                animation_layout[i] = transform.Find("StocksPrice/Price" + (i + 1) + "/mask").gameObject;
                animation_layout[i].SetActive(false);

                textPrice[i] = transform.Find("StocksPrice/Price" + (i + 1) + "/TextPriceStock" + (i + 1)).GetComponent<Text>();
            }

            for (int i = 0; i < animation_price_pos.Length; i++)
            {
                // Positions step by 48 units: y is 0, 48, 96, 144 and 192 for the price steps 0,
                // 5, 10, 20 and 30.
                animation_price_pos[i] = new Vector3(0, i * 48, 0);
            }
        }

        public Vector3 GetStockPriceAnimationLayoutPos(int index, int price)
        {
            Vector3 localPos = animation_price_pos[0];

            // Only the prices 0, 5, 10, 20 and 30 have their own position. Any other price uses
            // the first one.
            switch (price)
            {
                case 0:
                    localPos = animation_price_pos[0];
                    break;
                case 5:
                    localPos = animation_price_pos[1];
                    break;
                case 10:
                    localPos = animation_price_pos[2];
                    break;
                case 20:
                    localPos = animation_price_pos[3];
                    break;
                case 30:
                    localPos = animation_price_pos[4];
                    break;
                default:
                    localPos = animation_price_pos[0];
                    break;
            }

            return localPos;
        }

        public void PlayAnimation(int index, int startPrice, int endPrice)
        {
            // An index outside 0 to 3 does nothing.
            if (index >= 0 && index < animation_layout.Length && animation_layout[index] != null)
            {
                // The mask hides the number while the layout scrolls. Once the one-second DOTween
                // move finishes, the mask is hidden again and the text shows the new price.
                animation_layout[index].SetActive(true);
                textPrice[index].gameObject.SetActive(false);

                Vector3 startPos = GetStockPriceAnimationLayoutPos(index, startPrice);
                Vector3 endPos = GetStockPriceAnimationLayoutPos(index, endPrice);

                animation_layout[index].transform.Find("layout").transform.localPosition = startPos;
                animation_layout[index].transform.Find("layout").transform.DOLocalMove(endPos, 1f).OnComplete(()=> {
                    animation_layout[index].SetActive(false);
                    textPrice[index].gameObject.SetActive(true);
                    textPrice[index].text = endPrice.ToString();
                });
            }

        }

        #region 数据

        public void InitStockPrice(List<StockData> stockDataList)
        {
            // Applied only when there are exactly four entries. Each entry is used only if its
            // flag matches its position in the list.
            if (prices != null && stockDataList != null && stockDataList.Count == prices.Length)
            {
                for (int i = 0; i < stockDataList.Count; i++)
                {
                    StockData stockData = stockDataList[i];
                    if (i == stockData.flag)
                    {
                        prices[stockData.flag] = stockData.price;
                        textPrice[stockData.flag].text = stockData.price.ToString();
                        animation_layout[stockData.flag].SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Prices below 10 go up by 5 and those at 10 or above go up by 10. Example: 5 becomes 10,
        /// then 10 becomes 20. An index out of range changes nothing and plays nothing.
        /// </summary>
        public void StockPriceRise(int index)
        {
            int startPrice = 0;
            int endPrice = 0;
            if (prices != null && index >= 0 && index < prices.Length)
            {
                startPrice = prices[index];

                if (prices[index] >= 10)
                {
                    prices[index] += 10;
                }
                else
                {
                    prices[index] += 5;
                }
                endPrice = prices[index];

                PlayAnimation(index, startPrice, endPrice);
                AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Calculate_Result);
            }
        }

        /// <summary>
        /// Returns the internal array itself, so changes the caller makes affect this panel's
        /// prices.
        /// </summary>
        public int[] GetStockPrice()
        {
            return prices;
        }

        #endregion

    }
}
