// Stand-in for DOTween (Demigiant, namespace DG.Tweening): tweens driven by the engine's clock, only the members the game calls.
namespace DG.Tweening
{
    public enum RotateMode
    {
        /// <summary>Each axis turns the shortest way to its end angle.</summary>
        Fast
    }
}
