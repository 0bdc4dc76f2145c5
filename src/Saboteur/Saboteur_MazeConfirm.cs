using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saboteur
{
    /// <summary>
    /// The confirm window over a maze place: confirm or cancel the card there; a path card being
    /// placed may also be turned round when it fits both ways.
    /// </summary>
    public class Saboteur_MazeConfirm : MonoBehaviour
    {
        public Button buttonConfirm;
        public Button buttonCancel;
        public Button buttonRotate;

        public void ShowMazeConfirmWindow(int posIndex, bool canRotate, Action confirm, Action cancel, Action rotate = null, bool isPutCard = false)
        {
            transform.position = Saboteur_GameRootControl.Instance().mazeRoot.GetChild(posIndex).position;
            gameObject.SetActive(true);

            buttonConfirm.onClick.RemoveAllListeners();
            buttonConfirm.onClick.AddListener(() =>
            {
                Saboteur_GameRootControl.Instance().gvoiceCtrl.PlayClickAudio(clickAudioType.CardPlayOut, null);
                gameObject.SetActive(false);
                if (confirm != null) confirm();
            });

            buttonCancel.onClick.RemoveAllListeners();
            buttonCancel.onClick.AddListener(() =>
            {
                gameObject.SetActive(false);
                if (cancel != null) cancel();
            });

            buttonRotate.gameObject.SetActive(isPutCard && canRotate);
            buttonRotate.onClick.RemoveAllListeners();
            buttonRotate.onClick.AddListener(() =>
            {
                if (rotate != null) rotate();
            });
        }
    }
}
