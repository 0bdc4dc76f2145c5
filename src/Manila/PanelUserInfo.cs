/*
 * Extends PanelPlayer with per-share counters for the local player. UpdateUserStockNumIcon first
 * lets the base class update its stock icons, then writes each share's count into the text slot
 * indexed by its flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Manila
{
    /// <summary>
    /// The local player's own panel: the seat panel plus the number of each share held.
    /// </summary>
    public class PanelUserInfo : PanelPlayer
    {
        //每种股票持有的数量，下标为股票 flag
        public Text[] textStockNums;

        public void UpdateUserStockNumIcon(List<StockData> list)
        {
            UpdateStockNumIcon(list);
            if (list == null)
            {
                return;
            }
            for (int i = 0; i < list.Count; i++)
            {
                StockData stock = list[i];
                // Flags outside the text array are ignored, and shares missing from the list keep
                // their old number; a negative num shows as 0.
                if (stock.flag >= 0 && stock.flag < textStockNums.Length)
                {
                    textStockNums[stock.flag].text = (stock.num < 0 ? 0 : stock.num) + "";
                }
            }
        }

        //一局结束后清空面板
        public void ResetPanel()
        {
            ShowDirectorIcon(false);
            StopCountDown();
            for (int i = 0; i < textStockNums.Length; i++)
            {
                textStockNums[i].text = "0";
            }
        }
    }
}
