// Stand-in for DOTween (Demigiant, namespace DG.Tweening): tweens driven by the engine's clock, only the members the game calls.
using System.Collections.Generic;

namespace DG.Tweening
{
    /// <summary>
    /// A timeline of tweens and callbacks. Each item has a start time on the sequence's own
    /// clock; a tween item plays from its start (after its own delay), a callback fires when the
    /// sequence passes its time. Items are run in order of time, so a callback placed after a
    /// tween fires after that tween completed, even within one long frame.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float start;
            public Tween tween;
            public TweenCallback callback;

            public float End { get { return tween == null ? start : start + tween.delay + tween.FullDuration; } }
        }

        private readonly List<Item> items = new List<Item>();
        /// <summary>Start of the item added last by Append or Insert; Join starts there.</summary>
        private float lastStart;
        private int currentLoop;
        /// <summary>Time inside the current loop; below 0 until the loop has begun.</summary>
        private float loopTime = -1f;

        internal Sequence()
        {
            ease = Ease.Linear;
            TweenManager.Add(this);
        }

        internal void AddTween(float start, Tween tween, bool setsLastStart)
        {
            if (tween == null || tween.sequenceParent != null || tween == this)
            {
                return;
            }
            TweenManager.Remove(tween);
            tween.sequenceParent = this;
            Add(new Item { start = start, tween = tween });
            if (setsLastStart)
            {
                lastStart = start;
            }
        }

        internal void AddCallback(float start, TweenCallback callback)
        {
            Add(new Item { start = start, callback = callback });
        }

        internal void AddInterval(float interval)
        {
            duration += interval;
        }

        internal float LastStart { get { return lastStart; } }

        private void Add(Item item)
        {
            // Kept sorted by start time; items with the same start keep the order they were added.
            int index = items.Count;
            while (index > 0 && items[index - 1].start > item.start)
            {
                index--;
            }
            items.Insert(index, item);
            if (item.End > duration)
            {
                duration = item.End;
            }
        }

        protected override void Startup()
        {
        }

        internal override void ApplyTime(float from, float to, bool withCallbacks)
        {
            int loop;
            float local;
            LoopAt(to, out loop, out local);
            while (currentLoop < loop)
            {
                Run(duration, withCallbacks);
                if (!active)
                {
                    return;
                }
                currentLoop++;
                RewindItems();
                loopTime = -1f;
            }
            if (ease != Ease.Linear && duration > 0f)
            {
                float eased = EaseCurve.Evaluate(ease, local / duration) * duration;
                local = eased > duration ? duration : (eased < 0f ? 0f : eased);
            }
            Run(local, withCallbacks);
        }

        /// <summary>
        /// Runs the current loop forward to the given time: stops at each item's start and end in
        /// between, so the items' callbacks fire in the order of their times.
        /// </summary>
        private void Run(float time, bool withCallbacks)
        {
            if (time < loopTime)
            {
                return;
            }
            List<float> stops = new List<float>();
            foreach (Item item in items)
            {
                AddStop(stops, item.start, time);
                AddStop(stops, item.End, time);
            }
            stops.Sort();
            stops.Add(time);
            foreach (float stop in stops)
            {
                RunTo(stop, withCallbacks);
                if (!active)
                {
                    return;
                }
            }
        }

        private void AddStop(List<float> stops, float stop, float time)
        {
            if (stop > loopTime && stop < time && !stops.Contains(stop))
            {
                stops.Add(stop);
            }
        }

        private void RunTo(float time, bool withCallbacks)
        {
            float from = loopTime;
            loopTime = time;
            foreach (Item item in items.ToArray())
            {
                if (item.callback != null)
                {
                    if (item.start > from && item.start <= time && withCallbacks)
                    {
                        Fire(item.callback);
                    }
                }
                else
                {
                    Tween tween = item.tween;
                    float tweenStart = item.start + tween.delay;
                    if (time >= tweenStart && (!tween.complete || !tween.started))
                    {
                        tween.Goto(time - tweenStart, withCallbacks);
                    }
                }
                if (!active)
                {
                    return;
                }
            }
        }

        private void RewindItems()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (items[i].tween != null)
                {
                    items[i].tween.Rewind();
                }
            }
        }

        internal override void Rewind()
        {
            RewindItems();
            currentLoop = 0;
            loopTime = -1f;
            position = 0f;
            complete = false;
        }

        internal void KillItems()
        {
            foreach (Item item in items)
            {
                if (item.tween != null)
                {
                    item.tween.active = false;
                    Sequence nested = item.tween as Sequence;
                    if (nested != null)
                    {
                        nested.KillItems();
                    }
                }
            }
        }
    }
}
