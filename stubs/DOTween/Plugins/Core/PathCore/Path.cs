// Stand-in for DOTween (Demigiant, namespace DG.Tweening): tweens driven by the engine's clock, only the members the game calls.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Plugins.Core.PathCore
{
    /// <summary>
    /// A path from a start point through the waypoints, walked at even speed: a CatmullRom path
    /// is cut into resolution straight pieces per segment first.
    /// </summary>
    public class Path
    {
        private readonly List<Vector3> points = new List<Vector3>();
        private readonly List<float> lengths = new List<float>();
        private float totalLength;

        public Path(PathType type, Vector3 start, Vector3[] waypoints, int resolution)
        {
            List<Vector3> controls = new List<Vector3>();
            controls.Add(start);
            if (waypoints != null)
            {
                controls.AddRange(waypoints);
            }
            // Only CatmullRom with three or more points is curved here; every other path type,
            // CubicBezier included, is walked as straight lines between the given points, whereas
            // DOTween traces CubicBezier waypoints as Bézier curves.
            if (type == PathType.CatmullRom && controls.Count > 2)
            {
                int pieces = resolution < 1 ? 1 : resolution;
                points.Add(controls[0]);
                for (int i = 0; i < controls.Count - 1; i++)
                {
                    Vector3 p0 = controls[i == 0 ? 0 : i - 1];
                    Vector3 p1 = controls[i];
                    Vector3 p2 = controls[i + 1];
                    Vector3 p3 = controls[i + 2 < controls.Count ? i + 2 : i + 1];
                    for (int k = 1; k <= pieces; k++)
                    {
                        points.Add(CatmullRom(p0, p1, p2, p3, (float)k / pieces));
                    }
                }
            }
            else
            {
                points.AddRange(controls);
            }
            lengths.Add(0f);
            for (int i = 1; i < points.Count; i++)
            {
                totalLength += Vector3.Distance(points[i - 1], points[i]);
                lengths.Add(totalLength);
            }
        }

        /// <summary>The point at the given fraction (0..1) of the path's length.</summary>
        public Vector3 GetPoint(float perc)
        {
            if (points.Count == 1 || totalLength <= 0f)
            {
                return points[points.Count - 1];
            }
            float distance = perc * totalLength;
            if (distance <= 0f)
            {
                return points[0];
            }
            for (int i = 1; i < points.Count; i++)
            {
                if (distance <= lengths[i])
                {
                    float segment = lengths[i] - lengths[i - 1];
                    float t = segment <= 0f ? 1f : (distance - lengths[i - 1]) / segment;
                    return points[i - 1] + (points[i] - points[i - 1]) * t;
                }
            }
            return points[points.Count - 1];
        }

        private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t;
            float t3 = t2 * t;
            return 0.5f * ((2f * p1) + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }
    }
}
