/*
 * GoodsData pairs a goods icon flag with its value. ConstData numbers the four stock types and the
 * four goods types, both from 0 to 3, so the two sets of flags share one range.
 */
using UnityEngine;

namespace Manila
{
    public class GoodsData
    {
        //货物流通的图标
        public int GoodsFlag;

        //货物价值
        public int GoodsPrice;
    }

    public class ConstData
    {
        // 定义4种股票类型
        public const int Stock_Flag1 = 0;
        public const int Stock_Flag2 = 1;
        public const int Stock_Flag3 = 2;
        public const int Stock_Flag4 = 3;

        // 定义4种货物类型
        public const int Goods_Flag1 = 0;
        public const int Goods_Flag2 = 1;
        public const int Goods_Flag3 = 2;
        public const int Goods_Flag4 = 3;
    }
}
