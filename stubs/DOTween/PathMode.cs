// Stand-in for DOTween (Demigiant, namespace DG.Tweening): tweens driven by the engine's clock, only the members the game calls.
namespace DG.Tweening
{
    public enum PathMode
    {
        /// <summary>The path moves in all three axes.</summary>
        Full3D
    }
}
