/*
 * Bobs the object 10 local units up and back, half a second each way, while enabled, and restores
 * its start position when disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Saboteur
{
    public class Saboteur_GameGuideArrow : MonoBehaviour
    {
        Tween tw;

        private Vector3 localPosition;

        void OnEnable()
        {
            localPosition = transform.localPosition;
            tw = transform.DOLocalMoveY(transform.localPosition.y + 10, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }

        void OnDisable()
        {
            tw.Kill();
            // Killing the tween leaves the object mid-move, so the saved position is put back.
            transform.localPosition = localPosition;
        }
    }
}
