// Stand-in for DOTween (Demigiant, namespace DG.Tweening): tweens driven by the engine's clock, only the members the game calls.
namespace DG.Tweening
{
    public enum PathType
    {
        /// <summary>Straight segments between the waypoints.</summary>
        Linear,
        /// <summary>A curve through the waypoints.</summary>
        CatmullRom
    }
}
