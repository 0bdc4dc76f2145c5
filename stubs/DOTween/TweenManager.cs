// Stand-in for DOTween (Demigiant, namespace DG.Tweening): tweens driven by the engine's clock, only the members the game calls.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    /// <summary>
    /// The running top-level tweens (a tween inside a sequence is run by its sequence). The
    /// driver component is made on the first tween, on an object kept across scene loads.
    /// </summary>
    internal static class TweenManager
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenComponent driver;

        internal static void Add(Tween tween)
        {
            EnsureDriver();
            tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            tweens.Remove(tween);
        }

        private static void EnsureDriver()
        {
            if (driver != null && EngineHost.Roots.Contains(driver.gameObject))
            {
                return;
            }
            // a driver left by an engine reset runs no more: its tweens go with it
            Clear(false);
            GameObject go = new GameObject("[DOTween]");
            Object.DontDestroyOnLoad(go);
            driver = go.AddComponent<DOTweenComponent>();
        }

        /// <summary>Steps every tween once; one whose target was destroyed is killed.</summary>
        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.active)
                {
                    continue;
                }
                if (tween.IsTargetDestroyed)
                {
                    tween.Kill();
                    continue;
                }
                tween.Step(tween.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
            }
        }

        /// <summary>Without its driver no tween can run on: they are dropped, without callbacks.</summary>
        internal static void DriverDestroyed(DOTweenComponent destroyed)
        {
            if (ReferenceEquals(driver, destroyed))
            {
                Clear(false);
                driver = null;
            }
        }

        /// <summary>Drops every tween without callbacks; destroy also removes the driver.</summary>
        internal static void Clear(bool destroy)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                tween.active = false;
                Sequence sequence = tween as Sequence;
                if (sequence != null)
                {
                    sequence.KillItems();
                }
            }
            tweens.Clear();
            if (destroy && driver != null)
            {
                Object.Destroy(driver.gameObject);
                driver = null;
            }
        }
    }
}
