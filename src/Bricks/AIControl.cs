/*
 * Picks moves for a computer player in the brick game. The player first picks a dish at random
 * from the non-empty ones, and that dish's first brick gives the colour. Then a line is picked,
 * starting from the line whose size matches the brick count and moving down the lines until one is
 * accepted. A line is accepted when the player's wall and holding line can take that colour. One
 * shared instance is created on first use and kept for later calls.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Bricks
{
    /// <summary>
    /// AI控制类 单例
    /// </summary>
    public class AIControl
    {
        private static AIControl control;
        private AIControl() { }
        /// <summary>
        /// The instance is made lazily on the first call, and every later call returns that same
        /// object.
        /// </summary>
        public static AIControl Instance()
        {
            if (control == null)
            {
                control = new AIControl();
            }
            return control;
        }

        /// <summary>
        /// 获得玩家散落的数据 判断一个块缸 返回应该选择的块缸 和应该选择的砖块颜色
        /// </summary>
        public ChooseResultBean ComputDishToChoose(GameObject thePlayer, List<GameObject> theDishs, GameObject deskDish)
        {
            List<GameObject> heHoldDishes = new List<GameObject>();
            // Only dishes that still hold bricks can be chosen, and the desk dish joins them when
            // it is not empty.
            foreach (var dish in theDishs)
            {
                if (dish.GetComponent<DishControl>().isEmpty)
                {
                    continue;
                }
                heHoldDishes.Add(dish);
            }

            // At least one dish must be non-empty before the random pick. Random.Range with
            // integers excludes the upper bound, so each collected dish is equally likely. The
            // colour is read from the first brick under the dish's nested children.
            if (!deskDish.GetComponent<DishControl>().isEmpty)
            {
                heHoldDishes.Add(deskDish);
            }

            //随机知道选中哪个盘子
            GameObject choiceDish = heHoldDishes[Random.Range(0, heHoldDishes.Count)];
            //取得选中盘子的砖块颜色
            int choiceTiling = choiceDish.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<BrakeControl>().brakeBean.tiling;
            return new ChooseResultBean { dish = choiceDish, choiceTiling = choiceTiling };
        }

        /// <summary>
        /// 获得应该放置的线数
        /// </summary>
        public int ComputLineToPut(GameObject thePlayer, int brakeColor, int brakeNum)
        {
            //简易AI 为0级AI 只保证当前数不会放反即可
            int tempLine = brakeNum - 1;
            if (tempLine > 4)
            {
                tempLine = 4;
            }

            for (int i = 0; i < 5; i++)
            {
                if (JudgePlayerPutLine(thePlayer, brakeColor, tempLine))
                {
                    return tempLine;
                }
                else
                {
                    tempLine++;
                    if (tempLine > 4)
                    {
                        tempLine = 0;
                    }
                }
            }

            // A result of -1 means no line accepts this colour.
            return -1;
        }

        /// <summary>
        /// 尝试判断玩家 以当前的bean这一行是否可放置
        /// </summary>
        private bool JudgePlayerPutLine(GameObject thePlayer, int theBrakeColor, int theLine)
        {
            // A missing PlayerControl or player bean makes the line count as not placeable.
            PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
            if (playerControl != null)
            {
                PlayerBean playerBean = playerControl.playerBean;
                if (playerBean != null)
                {
                    //同整个墙的底色
                    int wallLineColor = theBrakeColor + theLine;
                    if (wallLineColor >= 5)
                    {
                        wallLineColor -= 5;
                    }

                    int lineIndex = theLine;
                    // A line is refused when the wall already has a brick of this colour in that
                    // row. It is also refused when the line already holds bricks and is either
                    // full (line + 1 bricks) or holds a different colour. An empty line only
                    // depends on the wall check.
                    if (playerBean.playerData.collectData.brakeObjects[lineIndex, wallLineColor] != null || playerBean.playerData.roundData.linesNum[theLine].num > 0 && (playerBean.playerData.roundData.linesNum[theLine].num == theLine + 1 || playerBean.playerData.roundData.linesNum[theLine].tiling != theBrakeColor))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            return true;
        }
    }
}
