/*
 * Shows the tool choice for a double repair card. GetRepairTypes maps the card to its two tool
 * numbers, and ShowRepairConfirm shows only the matching buttons. It rewires each button so a
 * click plays the click sound and hands the player index and tool to the caller's function; only a
 * true result closes the window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saboteur
{
    /// <summary>
    /// Choosing which tool a double repair card (28, 29, 30) mends. toolButtons[i] mends tool
    /// i + 1; the window closes once the choice is sent.
    /// </summary>
    public class Saboteur_RepairConfirm : MonoBehaviour
    {
        public Button[] toolButtons;

        // 双修理卡可以修理的两种工具
        static int[] GetRepairTypes(int cardId)
        {
            switch (cardId)
            {
                case 28: return new int[] { 1, 2 };
                case 29: return new int[] { 1, 3 };
                case 30: return new int[] { 2, 3 };
                // Any other card id gives an empty array, which hides every button while the
                // window still opens.
                default: return new int[0];
            }
        }

        public void ShowRepairConfirm(int cardId, int playerIndex, Func<int, int, bool> chooseRepairTool)
        {
            int[] repairTypes = GetRepairTypes(cardId);
            for (int i = 0; i < toolButtons.Length; i++)
            {
                // repairType is declared inside the loop, so each click handler keeps its own
                // value: button 0 always sends 1 and button 2 always sends 3.
                int repairType = i + 1;
                toolButtons[i].gameObject.SetActive(Array.IndexOf(repairTypes, repairType) != -1);
                // Handlers from an earlier call are removed first; without this, one click would
                // also run the callback of every previous card.
                toolButtons[i].onClick.RemoveAllListeners();
                toolButtons[i].onClick.AddListener(() =>
                {
                    Saboteur_GameRootControl.Instance().gvoiceCtrl.PlayClickAudio(clickAudioType.BtnPopWindowClick, null);
                    // A false result leaves the window open, so the player can choose again.
                    if (chooseRepairTool(playerIndex, repairType))
                    {
                        gameObject.SetActive(false);
                    }
                });
            }
            gameObject.SetActive(true);
        }
    }
}
