// Stand-in for DOTween (Demigiant, namespace DG.Tweening): tweens driven by the engine's clock, only the members the game calls.
namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>A new empty sequence; it plays from the next update.</summary>
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        /// <summary>Kills every running tween (completing it first if complete). Returns how many.</summary>
        public static int KillAll(bool complete = false)
        {
            Tween[] all = TweenManager.tweens.ToArray();
            foreach (Tween tween in all)
            {
                if (complete)
                {
                    tween.CompleteNow(true);
                }
                tween.Kill();
            }
            return all.Length;
        }

        /// <summary>Completes every running tween that has an end. Returns how many.</summary>
        public static int CompleteAll(bool withCallbacks = false)
        {
            int count = 0;
            foreach (Tween tween in TweenManager.tweens.ToArray())
            {
                if (tween.active && !tween.complete && !tween.IsInfinite)
                {
                    tween.CompleteNow(withCallbacks);
                    count++;
                }
            }
            return count;
        }

        /// <summary>Drops every tween without firing callbacks.</summary>
        public static void Clear(bool destroy = false)
        {
            TweenManager.Clear(destroy);
        }
    }
}
