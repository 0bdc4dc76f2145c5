// Stand-in for DOTween (Demigiant, namespace DG.Tweening): tweens driven by the engine's clock, only the members the game calls.
namespace DG.Tweening
{
    /// <summary>The easing curves the game names; OutQuad is the default of a tweener, Linear of a sequence.</summary>
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        OutCubic,
        InOutSine,
        InBack,
        OutBack,
        OutCirc,
        OutExpo
    }
}
