/*
 * Moves a fixed set of player-panel and tutorial nodes 60 units to the right by adding to the x of
 * each node's anchoredPosition, leaving y untouched. Each node is looked up by path from the given
 * transform and is skipped when absent. Nothing records that the shift was applied, so every call
 * adds another 60, and two calls leave each node 120 to the right.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


/*
 UI 适配
 */
public class Spice_FitScene: MonoBehaviour
{
    static public void FitiPhoneX(Transform transform)
    {
        //玩家自己
        var nodeSelf = transform.Find("PanelPlayers/PanelPlayer0/Content/Left");

        if (nodeSelf!= null)
        {
            RectTransform rect = nodeSelf.GetComponent<RectTransform>();
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x + 60, rect.anchoredPosition.y);
        }

        //其他玩家信息
        for (int i = 1; i < 5; i++)
        {
            // Indices 1 to 4 cover the other players' panels, and each whole panel moves, while
            // for player 0 only its Content/Left child moves.
            var node = transform.Find("PanelPlayers/PanelPlayer" + i);
            if (node != null)
            {
                RectTransform rect = node.GetComponent<RectTransform>();
                rect.anchoredPosition = new Vector2(rect.anchoredPosition.x + 60, rect.anchoredPosition.y);
            }
        }

        //自动得分动画
        var nodeScore = transform.Find("PanelPlayers/PanelPlayer0/AnimScoreHappy");
        if (nodeScore != null)
        {
            RectTransform rect = nodeScore.GetComponent<RectTransform>();
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x + 60, rect.anchoredPosition.y);
        }

        //商队加香料动画结点
        var nodeAddScore = transform.Find("PanelPlayers/PanelPlayer0/PosAnimAddSpiceScore");
        if (nodeAddScore != null)
        {
            RectTransform rect = nodeAddScore.GetComponent<RectTransform>();
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x + 60, rect.anchoredPosition.y);
        }

        //教程 gameguide  Step_1

        var nodeGuide = transform.Find("GameGuide/Step_1");
        if(nodeGuide!= null)
        {
            for (int i = 0; i < nodeGuide.childCount; i++)
            {
                // Only Step_1 children with index 6, 7, 8 or 9 are shifted, so a Step_1 with six
                // or fewer children has none moved.
                if (i >= 6 && i <= 9)
                {
                    if (nodeGuide.GetChild(i)!= null)
                    {
                        RectTransform rect = nodeGuide.transform.GetChild(i).GetComponent<RectTransform>();
                        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x + 60, rect.anchoredPosition.y);
                    }
                }
            
            }
        
        }

        // Step_9 moves as one node, unlike Step_1, where only some children move.
        var nodeGuide9 = transform.Find("GameGuide/Step_9");
        if(nodeGuide9 != null)
        {
            RectTransform rect = nodeGuide9.GetComponent<RectTransform>();
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x + 60, rect.anchoredPosition.y);
        }

    }

}
