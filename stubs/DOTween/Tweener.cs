// Stand-in for DOTween (Demigiant, namespace DG.Tweening): tweens driven by the engine's clock, only the members the game calls.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// Moves one value of its target from the value it has when the tween starts to the end
    /// value. The setup reads the start value and returns the setter of the eased fraction
    /// (0 = start, 1 = end; a curve such as OutBack goes past 1 on the way).
    /// </summary>
    public class Tweener : Tween
    {
        private readonly Func<Action<float>> setup;
        private Action<float> setter;

        internal Tweener(object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
            ease = Ease.OutQuad;
            TweenManager.Add(this);
        }

        protected override void Startup()
        {
            if (!IsTargetDestroyed)
            {
                setter = setup();
            }
        }

        internal override void ApplyTime(float from, float to, bool withCallbacks)
        {
            if (setter == null || IsTargetDestroyed)
            {
                return;
            }
            int loop;
            float local;
            LoopAt(to, out loop, out local);
            float fraction = duration <= 0f ? 1f : local / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                fraction = 1f - fraction;
            }
            setter(EaseCurve.Evaluate(ease, fraction));
        }
    }
}
