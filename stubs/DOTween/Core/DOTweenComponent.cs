// Stand-in for DOTween (Demigiant, namespace DG.Tweening): tweens driven by the engine's clock, only the members the game calls.
using UnityEngine;

namespace DG.Tweening.Core
{
    /// <summary>Steps the tweens once a frame on the engine's clock; the tweens end with it.</summary>
    [AddComponentMenu("")]
    public class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            TweenManager.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }

        private void OnDestroy()
        {
            TweenManager.DriverDestroyed(this);
        }
    }
}
