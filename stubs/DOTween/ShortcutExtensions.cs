// Stand-in for DOTween (Demigiant, namespace DG.Tweening): tweens driven by the engine's clock, only the members the game calls.
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Plugins.Core.PathCore;

namespace DG.Tweening
{
    /// <summary>
    /// The tween makers on engine objects. Each tween's target is the receiver, so DOKill on it
    /// and its destruction end the tween. Start values are read when the tween starts.
    /// </summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return ToVector3(target, duration, () => target.position, v => target.position = v, endValue, snapping);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return ToAxis(target, duration, () => target.position, v => target.position = v, 0, endValue, snapping);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return ToAxis(target, duration, () => target.position, v => target.position = v, 1, endValue, snapping);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return ToVector3(target, duration, () => target.localPosition, v => target.localPosition = v, endValue, snapping);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return ToAxis(target, duration, () => target.localPosition, v => target.localPosition = v, 0, endValue, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return ToAxis(target, duration, () => target.localPosition, v => target.localPosition = v, 1, endValue, snapping);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return ToAxis(target, duration, () => target.localPosition, v => target.localPosition = v, 2, endValue, snapping);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return ToVector3(target, duration, () => target.localScale, v => target.localScale = v, endValue, false);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>Turns to the end angles (degrees), each axis the shortest way.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // The mode is ignored here and in DOLocalRotate: each axis always turns at most 180
            // degrees the short way. So unlike DOTween, RotateMode.FastBeyond360 cannot turn past
            // a full circle, and the axis-add modes do not add to the current angles.
            return ToAngles(target, duration, () => target.eulerAngles, v => target.eulerAngles = v, endValue);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return ToAngles(target, duration, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue);
        }

        /// <summary>Moves from the current position through the waypoints (world space).</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return new Tweener(target, duration, () =>
            {
                Path p = new Path(pathType, target.position, path, resolution);
                return e => target.position = p.GetPoint(e);
            });
        }

        /// <summary>Moves from the current local position through the waypoints (local space).</summary>
        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return new Tweener(target, duration, () =>
            {
                Path p = new Path(pathType, target.localPosition, path, resolution);
                return e => target.localPosition = p.GetPoint(e);
            });
        }

        /// <summary>
        /// Moves to the end position in a straight line while hopping numJumps times jumpPower
        /// high (world y). The hops are even in time; the sequence's ease shapes the whole move.
        /// </summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            int jumps = numJumps < 1 ? 1 : numJumps;
            Tweener move = new Tweener(target, duration, () =>
            {
                Vector3 start = target.position;
                return e =>
                {
                    float hop = e * jumps;
                    hop -= (float)Math.Floor(hop);
                    Vector3 v = start + (endValue - start) * e;
                    v.y += jumpPower * 4f * hop * (1f - hop);
                    target.position = snapping ? Snap(v) : v;
                };
            });
            move.ease = Ease.Linear;
            Sequence s = DOTween.Sequence();
            s.target = target;
            return s.Append(move);
        }

        /// <summary>Swings the scale by punch and back, dying down to the start scale.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Tweener t = new Tweener(target, duration, () =>
            {
                Vector3 start = target.localScale;
                return e =>
                {
                    float swing = (float)Math.Sin(e * Math.PI * vibrato);
                    if (swing < 0f)
                    {
                        swing *= elasticity;
                    }
                    target.localScale = start + punch * (swing * (1f - e));
                };
            });
            t.ease = Ease.Linear;
            return t;
        }

        /// <summary>Shakes the angles by up to strength per axis, back to the start angles at the end.</summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Tweener t = new Tweener(target, duration, () =>
            {
                Vector3 start = target.localEulerAngles;
                return e => target.localEulerAngles = start + Shake(strength, vibrato, fadeOut, e);
            });
            t.ease = Ease.Linear;
            return t;
        }

        /// <summary>Shakes the scale by up to strength per axis, back to the start scale at the end.</summary>
        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Tweener t = new Tweener(target, duration, () =>
            {
                Vector3 start = target.localScale;
                return e => target.localScale = start + Shake(strength, vibrato, fadeOut, e);
            });
            t.ease = Ease.Linear;
            return t;
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () =>
            {
                Vector2 start = target.sizeDelta;
                return e =>
                {
                    Vector2 v = start + (endValue - start) * e;
                    target.sizeDelta = snapping ? new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)) : v;
                };
            });
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return ToFloat(target, duration, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return ToFloat(target, duration, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return ToFloat(target, duration, () => target.alpha, a => target.alpha = a, endValue);
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return ToFloat(target, duration, () => target.volume, v => target.volume = v, endValue);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return ToColor(target, duration, () => target.color, c => target.color = c, endValue);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return ToColor(target, duration, () => target.color, c => target.color = c, endValue);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return ToFloat(target, duration, () => target.fillAmount, v => target.fillAmount = v, endValue);
        }

        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        {
            return ToFloat(target, duration, () => target.verticalNormalizedPosition, v => target.verticalNormalizedPosition = snapping ? (float)Math.Round(v) : v, endValue);
        }

        /// <summary>Kills the tweens whose target is this component (completing them first if complete). Returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            int count = 0;
            foreach (Tween tween in TweenManager.tweens.ToArray())
            {
                if (tween.active && ReferenceEquals(tween.target, target))
                {
                    if (complete)
                    {
                        tween.CompleteNow(true);
                    }
                    tween.Kill();
                    count++;
                }
            }
            return count;
        }

        private static Tweener ToFloat(object target, float duration, Func<float> getter, Action<float> setter, float endValue)
        {
            return new Tweener(target, duration, () =>
            {
                float start = getter();
                return e => setter(start + (endValue - start) * e);
            });
        }

        private static Tweener ToVector3(object target, float duration, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, bool snapping)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 start = getter();
                return e =>
                {
                    Vector3 v = start + (endValue - start) * e;
                    setter(snapping ? Snap(v) : v);
                };
            });
        }

        /// <summary>Tweens one axis (0 x, 1 y, 2 z) and leaves the others as they are at each step.</summary>
        private static Tweener ToAxis(object target, float duration, Func<Vector3> getter, Action<Vector3> setter, int axis, float endValue, bool snapping)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 startValue = getter();
                float start = axis == 0 ? startValue.x : (axis == 1 ? startValue.y : startValue.z);
                return e =>
                {
                    float value = start + (endValue - start) * e;
                    if (snapping)
                    {
                        value = (float)Math.Round(value);
                    }
                    Vector3 v = getter();
                    if (axis == 0)
                    {
                        v.x = value;
                    }
                    else if (axis == 1)
                    {
                        v.y = value;
                    }
                    else
                    {
                        v.z = value;
                    }
                    setter(v);
                };
            });
        }

        private static Tweener ToAngles(object target, float duration, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 start = getter();
                Vector3 change = new Vector3(ShortestTurn(endValue.x - start.x), ShortestTurn(endValue.y - start.y), ShortestTurn(endValue.z - start.z));
                return e => setter(start + change * e);
            });
        }

        private static Tweener ToColor(object target, float duration, Func<Color> getter, Action<Color> setter, Color endValue)
        {
            return new Tweener(target, duration, () =>
            {
                Color start = getter();
                return e => setter(new Color(
                    start.r + (endValue.r - start.r) * e,
                    start.g + (endValue.g - start.g) * e,
                    start.b + (endValue.b - start.b) * e,
                    start.a + (endValue.a - start.a) * e));
            });
        }

        private static float ShortestTurn(float degrees)
        {
            degrees %= 360f;
            if (degrees > 180f)
            {
                degrees -= 360f;
            }
            else if (degrees < -180f)
            {
                degrees += 360f;
            }
            return degrees;
        }

        /// <summary>
        /// The offset depends only on e, so randomness is ignored and every shake follows the same
        /// fixed sine waves, whereas DOTween picks random shake directions.
        /// </summary>
        private static Vector3 Shake(Vector3 strength, int vibrato, bool fadeOut, float e)
        {
            if (e >= 1f)
            {
                return Vector3.zero;
            }
            float fade = fadeOut ? 1f - e : 1f;
            double phase = e * Math.PI * vibrato;
            return new Vector3(
                strength.x * fade * (float)Math.Sin(phase),
                strength.y * fade * (float)Math.Sin(phase * 1.3 + 1.0),
                strength.z * fade * (float)Math.Sin(phase * 0.7 + 2.0));
        }

        private static Vector3 Snap(Vector3 v)
        {
            return new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
        }
    }
}
