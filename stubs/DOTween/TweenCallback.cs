// Stand-in for DOTween (Demigiant, namespace DG.Tweening): tweens driven by the engine's clock, only the members the game calls.
namespace DG.Tweening
{
    public delegate void TweenCallback();
}
