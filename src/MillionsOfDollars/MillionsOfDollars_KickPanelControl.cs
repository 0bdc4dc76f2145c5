/*
 * Shows a pick-a-role panel: Init shows one card per role id plus a face-down card after them,
 * then opens the panel. Clicking a face-up card records its role id, highlights matching cards and
 * reveals the confirm button; confirm sends that id through ROB_GAOMIZHE_SEND, cancel sends 0.
 * Hiding the panel resets every card, the choice and the confirm button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MillionsOfDollars
{
    public class MillionsOfDollars_KickPanelControl : MonoBehaviour
    {
        List<int> randomroles = new List<int>();
        int chooseRole;

        public Transform roles;

        internal void Init(List<int> randomroles)
        {
            // Stores the caller's list by reference, so the Clear in OnDisable empties that same
            // list.
            this.randomroles = randomroles;

            for (int i = 0; i < randomroles.Count; i++)
            {
                roles.GetChild(i).GetComponent<Image>().sprite = MillionsOfDollars_GameRootControl.Instance().cardSprites[randomroles[i]];
                roles.GetChild(i).gameObject.SetActive(true);
            }
            // The child just after the last role shows cardSprites[0] as the face-down card, so
            // roles needs at least Count + 1 children; with 3 roles, children 0 to 2 show roles
            // and child 3 is face-down.
            roles.GetChild(randomroles.Count).GetComponent<Image>().sprite = MillionsOfDollars_GameRootControl.Instance().cardSprites[0];
            roles.GetChild(randomroles.Count).gameObject.SetActive(true);

            gameObject.SetActive(true);
        }

        private void OnDisable()
        {
            randomroles.Clear();
            // Resetting to 0 gives the same value OnClick_Cancel sends.
            chooseRole = 0;
            foreach (Transform item in roles)
            {
                item.GetComponent<Image>().sprite = MillionsOfDollars_GameRootControl.Instance().cardSprites[0];
                // Hides each card's first child as well as the card itself.
                item.GetChild(0).gameObject.SetActive(false);
                item.gameObject.SetActive(false);
            }
            transform.Find("ButtonConfirm").gameObject.SetActive(false);
        }

        public void OnClick_Cancel()
        {
            MillionsOfDollars_GameRootControl.Instance().gvoiceCtrl.PlayClickAudio(clickAudioType.BtnPopWindowClick);
            NetManager.Instance().netSendMsg.millionsOfDollars.ROB_GAOMIZHE_SEND(0);
            gameObject.SetActive(false);
        }

        public void OnClick_Confirm()
        {
            MillionsOfDollars_GameRootControl.Instance().gvoiceCtrl.PlayClickAudio(clickAudioType.BtnPopWindowClick);
            NetManager.Instance().netSendMsg.millionsOfDollars.ROB_GAOMIZHE_SEND(chooseRole);
            gameObject.SetActive(false);
        }

        public void OnClick_Role(int index)
        {
            MillionsOfDollars_GameRootControl.Instance().gvoiceCtrl.PlayClickAudio(clickAudioType.BtnChooseRole);
            // An index at or past Count is the face-down card, which cannot be chosen.
            if (index >= randomroles.Count)
            {
                CommonFunc.ShowMessage("翻面卡牌不能选择");
                return;
            }
            // Clicking the role already chosen changes nothing.
            if (chooseRole == randomroles[index])
                return;
            chooseRole = randomroles[index];
            for (int i = 0; i < randomroles.Count; i++)
            {
                // Compares role ids, not positions, so duplicate ids in the list light up
                // together.
                if (randomroles[i] == chooseRole)
                {
                    roles.GetChild(i).Find("ImageLight").gameObject.SetActive(true);
                }
                else
                {
                    roles.GetChild(i).Find("ImageLight").gameObject.SetActive(false);
                }

            }

            GameObject buttonconfirm = transform.Find("ButtonConfirm").gameObject;
            if (!buttonconfirm.activeSelf)
            {
                buttonconfirm.SetActive(true);
            }
        }

    }
}
