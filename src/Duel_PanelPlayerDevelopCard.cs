/*
 * Shows a player's development tokens in fixed child slots. InitPanel hides every slot, and
 * Refresh_Develop shows one slot per token, taking its sprite from the game's sprite manager.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 玩家已获得的发展标记
/// Duel_PanelPlayerInfo预制件的子类；每个子节点一个位置，子节点下的Image显示标记
/// </summary>
public class Duel_PanelPlayerDevelopCard : MonoBehaviour
{
    public void InitPanel()
    {
        for (int index = 0; index < transform.childCount; ++index)
        {
            transform.GetChild(index).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the player's tokens in the order gained; slots past them are hidden.
    /// </summary>
    public void Refresh_Develop(Duel_PlayerInfo playerInfo)
    {
        for (int index = 0; index < transform.childCount; ++index)
        {
            Transform item = transform.GetChild(index);
            // Example: two tokens and five slots show slots 0 and 1 and hide 2 to 4; tokens beyond
            // the slot count are not shown.
            if (index < playerInfo.ownDevelop.Count)
            {
                item.gameObject.SetActive(true);
                item.Find("Image").GetComponent<Image>().sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteDevelop(playerInfo.ownDevelop[index]);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }
    }
}
