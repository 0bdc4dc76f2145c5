/*
 * Moves a partner piece from the red cost button it occupies to another with one one-second jump,
 * then passes the partner, its former button and its target button to the finish delegate.
 */
using DG.Tweening;
using UnityEngine;

public class Anim_PirateBoard
{
    public delegate void EventPirateBoardAnimFinish(Manila.Partner partner, Manila.RedCostButton fromRedCostButton, Manila.RedCostButton toRedCostButton);
    public EventPirateBoardAnimFinish eventPirateBoardAnimFinish;
    private Manila.Partner partner;
    private Manila.RedCostButton fromRedCostButton;
    private Manila.RedCostButton toRedCostButton;

    public Anim_PirateBoard(Manila.Partner partner, Manila.RedCostButton toRedCostButton)
    {
        this.partner = partner;
        this.toRedCostButton = toRedCostButton;
        // The source button is read now, before the jump, so the finish callback can still report
        // where the partner came from.
        fromRedCostButton = partner.GetRedCostButton();
    }

    public void Play()
    {
        Vector3 pos = toRedCostButton.transform.position;
        Vector2 endPosition = new Vector2(pos.x, pos.y);
        // Only x and y of the target are kept, so the jump lands at z 0; the arguments give jump
        // power 1, one jump, one second, no snapping.
        Sequence seq = partner.transform.DOJump(endPosition, 1, 1, 1f, false);
        seq.OnComplete(OnPirateBoardAnimFinish);
    }

    private void OnPirateBoardAnimFinish()
    {
        eventPirateBoardAnimFinish(partner, fromRedCostButton, toRedCostButton);
    }
}
