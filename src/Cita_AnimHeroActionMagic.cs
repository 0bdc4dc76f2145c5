/*
 * Unlike the other animations, this runs as a DOTween sequence rather than a coroutine, and it
 * moves two objects the caller has already created. Both objects start on their players and move
 * together to their places on the table, then each goes on to the other player. The finish
 * callback runs from OnComplete; the objects are not destroyed here, so their owner must remove
 * them.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Magician swap on the table: each hand goes from its player to its place on the table, then on
/// to the other player.
/// </summary>
public class Cita_AnimHeroActionMagic
{
    public delegate void EventOnAnimFinish();
    public EventOnAnimFinish eventOnAnimFinish = null;
    public float costTime = 0.6f;

    private Cita_PanelTable panelTable = null;
    private Transform transPlayer1 = null;
    private Transform transPlayer2 = null;
    private Transform transPlace1 = null;
    private Transform transPlace2 = null;
    private GameObject objectHandcards1 = null;
    private GameObject objectHandcards2 = null;

    public Cita_AnimHeroActionMagic(Cita_PanelTable panelTable, Transform transPlayer1, Transform transPlayer2,
                                    Transform transPlace1, Transform transPlace2,
                                    GameObject objectHandcards1, GameObject objectHandcards2,
                                    EventOnAnimFinish eventOnAnimFinish)
    {
        this.panelTable = panelTable;
        this.transPlayer1 = transPlayer1;
        this.transPlayer2 = transPlayer2;
        this.transPlace1 = transPlace1;
        this.transPlace2 = transPlace2;
        this.objectHandcards1 = objectHandcards1;
        this.objectHandcards2 = objectHandcards2;
        this.eventOnAnimFinish = eventOnAnimFinish;
    }

    public void Play()
    {
        // Snapping to the players first makes the sequence start there, wherever the objects were
        // spawned.
        objectHandcards1.transform.position = transPlayer1.position;
        objectHandcards2.transform.position = transPlayer2.position;

        Sequence sequence = DOTween.Sequence();
        sequence.Append(objectHandcards1.transform.DOMove(transPlace1.position, costTime));
        sequence.Join(objectHandcards2.transform.DOMove(transPlace2.position, costTime));
        // Appended steps start when the first pair ends, so the whole swap takes 2 × 0.6 = 1.2 s.
        sequence.Append(objectHandcards1.transform.DOMove(transPlayer2.position, costTime));
        sequence.Join(objectHandcards2.transform.DOMove(transPlayer1.position, costTime));
        sequence.OnComplete(() =>
        {
            if (eventOnAnimFinish != null)
            {
                eventOnAnimFinish();
            }
        });
    }
}
