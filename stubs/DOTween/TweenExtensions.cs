// Stand-in for DOTween (Demigiant, namespace DG.Tweening): tweens driven by the engine's clock, only the members the game calls.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        /// <summary>Kills the tween, completing it first if complete. A tween inside a sequence is left to it.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.sequenceParent != null)
            {
                return;
            }
            if (complete)
            {
                t.CompleteNow(true);
            }
            t.Kill();
        }

        /// <summary>Jumps to the end and fires onComplete (an endless tween is left playing).</summary>
        public static void Complete(this Tween t)
        {
            Complete(t, false);
        }

        /// <summary>As Complete; withCallbacks also fires the callbacks inside a sequence on the way.</summary>
        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (t == null || t.sequenceParent != null)
            {
                return;
            }
            t.CompleteNow(withCallbacks);
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null)
            {
                t.playing = false;
            }
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null)
            {
                t.playing = true;
            }
            return t;
        }

        /// <summary>False once the tween has been killed.</summary>
        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.playing && !t.complete;
        }
    }
}
