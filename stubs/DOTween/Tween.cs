// Stand-in for DOTween (Demigiant, namespace DG.Tweening): tweens driven by the engine's clock, only the members the game calls.
using System;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    /// <summary>
    /// A tweener or a sequence. A new tween plays from the next update of the tween driver; after
    /// its delay it starts (OnStart), runs its loops and completes (onComplete), then is killed
    /// (OnKill). A tween inside a sequence is run by the sequence on the sequence's timeline.
    /// </summary>
    public abstract class Tween
    {
        /// <summary>Called once when the last loop ends.</summary>
        public TweenCallback onComplete;
        /// <summary>Speed factor of this tween.</summary>
        public float timeScale = 1f;

        internal TweenCallback onStart;
        internal TweenCallback onKill;
        internal object target;
        internal object id;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease;
        internal bool isIndependentUpdate;
        internal Sequence sequenceParent;

        internal bool active = true;
        internal bool playing = true;
        internal bool started;
        internal bool complete;
        internal float elapsedDelay;
        /// <summary>Time played since the start (after the delay), over all loops.</summary>
        internal float position;

        internal bool IsInfinite { get { return loops < 0; } }

        /// <summary>The time all loops take (one loop for an endless tween).</summary>
        internal float FullDuration { get { return duration * (loops < 0 ? 1 : loops); } }

        /// <summary>True for a tweener whose target object has been destroyed.</summary>
        internal bool IsTargetDestroyed
        {
            get
            {
                UnityEngine.Object obj = target as UnityEngine.Object;
                return target is UnityEngine.Object && obj == null;
            }
        }

        /// <summary>Advances a top-level tween by one frame.</summary>
        internal void Step(float deltaTime)
        {
            if (!active || !playing || complete)
            {
                return;
            }
            float dt = deltaTime * timeScale;
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay)
                {
                    return;
                }
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            Goto(position + dt, true);
        }

        /// <summary>
        /// Moves forward to the given time since the start, firing OnStart the first time and
        /// onComplete when the end is reached (callbacks only if withCallbacks).
        /// </summary>
        internal void Goto(float time, bool withCallbacks)
        {
            if (!active || complete)
            {
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
                if (withCallbacks)
                {
                    Fire(onStart);
                }
                if (!active)
                {
                    return;
                }
            }
            bool reachesEnd = !IsInfinite && time >= FullDuration;
            if (reachesEnd)
            {
                time = FullDuration;
            }
            if (IsInfinite && duration <= 0f)
            {
                time = 0f;
            }
            float from = position;
            position = time;
            ApplyTime(from, time, withCallbacks);
            if (reachesEnd && active && !complete)
            {
                complete = true;
                if (withCallbacks)
                {
                    Fire(onComplete);
                }
                if (sequenceParent == null)
                {
                    Kill();
                }
            }
        }

        /// <summary>Loop index and time inside that loop for a time since the start.</summary>
        internal void LoopAt(float time, out int loop, out float local)
        {
            if (duration <= 0f)
            {
                loop = IsInfinite ? 0 : loops - 1;
                local = 0f;
                return;
            }
            if (!IsInfinite && time >= FullDuration)
            {
                loop = loops - 1;
                local = duration;
                return;
            }
            loop = (int)Math.Floor(time / duration);
            local = time - loop * duration;
        }

        /// <summary>Ends the tween now: jumps to its end and fires onComplete.</summary>
        internal void CompleteNow(bool withCallbacks)
        {
            if (!active || complete || IsInfinite)
            {
                return;
            }
            elapsedDelay = delay;
            if (!started)
            {
                started = true;
                Startup();
                Fire(onStart);
            }
            float from = position;
            position = FullDuration;
            ApplyTime(from, position, withCallbacks);
            if (active && !complete)
            {
                complete = true;
                Fire(onComplete);
                if (sequenceParent == null)
                {
                    Kill();
                }
            }
        }

        /// <summary>Stops the tween for good and fires OnKill.</summary>
        internal void Kill()
        {
            if (!active)
            {
                return;
            }
            active = false;
            TweenManager.Remove(this);
            Sequence sequence = this as Sequence;
            if (sequence != null)
            {
                sequence.KillItems();
            }
            Fire(onKill);
        }

        /// <summary>Puts the tween back at its start for the next loop of its sequence.</summary>
        internal virtual void Rewind()
        {
            if (started)
            {
                ApplyTime(position, 0f, false);
            }
            position = 0f;
            complete = false;
        }

        /// <summary>Reads the start values, the first time the tween plays.</summary>
        protected abstract void Startup();

        /// <summary>Shows the tween at time to (since the start), coming from time from.</summary>
        internal abstract void ApplyTime(float from, float to, bool withCallbacks);

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
