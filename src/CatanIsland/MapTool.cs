using System.Collections.Generic;
using System.Linq;

namespace CatanIsland
{
    /// <summary>
    /// 地图结构: the 19 hexagons in rows of 3, 4, 5, 4, 3 from the top (hexagonIndex 0 to 18, row
    /// by row, left to right); each hexagon's corners clockwise from its top and its edges from
    /// its top-right. Corners (villages, cities) and edges (roads) are numbered as first met
    /// going through the hexagons in order: 54 corners, 72 edges, as GameControl numbers them.
    /// The 9 ports lie on the coast, going round it clockwise from the top left, with the two
    /// corners each reaches. Port types 1 to 5 trade that resource 2:1, 6 any resource 3:1.
    /// </summary>
    public static class MapTool
    {
        public const int HexagonCount = 19;

        /// <summary>
        /// 每个资源块的6个角点
        /// </summary>
        public static readonly List<List<int>> hexagonCorners = new List<List<int>>();
        /// <summary>
        /// 每条边的两个角点
        /// </summary>
        public static readonly List<int[]> edgeCorners = new List<int[]>();
        /// <summary>
        /// 每个角点连着的边
        /// </summary>
        public static readonly List<List<int>> cornerEdges = new List<List<int>>();
        /// <summary>
        /// 每个角点挨着的资源块
        /// </summary>
        public static readonly List<List<int>> cornerHexagons = new List<List<int>>();
        /// <summary>
        /// 港口类型 and the two corners of its edge
        /// </summary>
        public static readonly List<int> portTypes = new List<int> { 6, 1, 6, 2, 3, 6, 4, 6, 5 };
        public static readonly List<int[]> portCorners = new List<int[]>();

        static MapTool()
        {
            // pointy hexagons: centres 2 apart across a row, rows 3 apart; corners on whole numbers
            int[] rowLength = { 3, 4, 5, 4, 3 };
            int[,] cornerOffsets = { { 0, -2 }, { 1, -1 }, { 1, 1 }, { 0, 2 }, { -1, 1 }, { -1, -1 } };
            List<int[]> centres = new List<int[]>();
            for (int row = 0; row < rowLength.Length; row++)
            {
                for (int col = 0; col < rowLength[row]; col++)
                {
                    centres.Add(new[] { 2 * col - (rowLength[row] - 1), 3 * row });
                }
            }
            List<int[]> hexPoints = new List<int[]>();
            foreach (int[] centre in centres)
            {
                for (int k = 0; k < 6; k++)
                {
                    hexPoints.Add(new[] { centre[0] + cornerOffsets[k, 0], centre[1] + cornerOffsets[k, 1] });
                }
            }
            List<int[]> corners = hexPoints.GroupBy(p => p[1] * 100 + p[0]).Select(g => g.First()).ToList();
            System.Func<int[], int> cornerOf = p => corners.FindIndex(c => c[0] == p[0] && c[1] == p[1]);
            for (int i = 0; i < corners.Count; i++)
            {
                cornerEdges.Add(new List<int>());
                cornerHexagons.Add(new List<int>());
            }
            for (int h = 0; h < centres.Count; h++)
            {
                List<int> hexCorners = new List<int>();
                for (int k = 0; k < 6; k++)
                {
                    hexCorners.Add(cornerOf(hexPoints[h * 6 + k]));
                    cornerHexagons[hexCorners[k]].Add(h);
                }
                hexagonCorners.Add(hexCorners);
                for (int k = 0; k < 6; k++)
                {
                    int a = System.Math.Min(hexCorners[k], hexCorners[(k + 1) % 6]);
                    int b = System.Math.Max(hexCorners[k], hexCorners[(k + 1) % 6]);
                    if (!edgeCorners.Exists(e => e[0] == a && e[1] == b))
                    {
                        edgeCorners.Add(new[] { a, b });
                    }
                }
            }
            for (int i = 0; i < edgeCorners.Count; i++)
            {
                cornerEdges[edgeCorners[i][0]].Add(i);
                cornerEdges[edgeCorners[i][1]].Add(i);
            }
            // 海岸: the edges of a single hexagon, clockwise from the top left; a port on every third or fourth
            List<int> coast = Enumerable.Range(0, edgeCorners.Count).Where(e => cornerHexagons[edgeCorners[e][0]].Intersect(cornerHexagons[edgeCorners[e][1]]).Count() == 1)
                .OrderBy(e => (495 - System.Math.Atan2(12 - corners[edgeCorners[e][0]][1] - corners[edgeCorners[e][1]][1], (corners[edgeCorners[e][0]][0] + corners[edgeCorners[e][1]][0]) * System.Math.Sqrt(3)) * 180 / System.Math.PI) % 360).ToList();
            foreach (int at in new[] { 0, 3, 7, 10, 13, 17, 20, 23, 27 })
            {
                portCorners.Add(edgeCorners[coast[at]]);
            }
        }

        /// <summary>
        /// 两个角点之间的边, -1 if they are not neighbours.
        /// </summary>
        public static int EdgeBetween(int cornerA, int cornerB)
        {
            foreach (int edge in cornerEdges[cornerA])
            {
                if (edgeCorners[edge][0] == cornerB || edgeCorners[edge][1] == cornerB)
                {
                    return edge;
                }
            }
            return -1;
        }

        /// <summary>
        /// 相邻角点
        /// </summary>
        public static List<int> CornerNeighbours(int corner)
        {
            return cornerEdges[corner].Select(e => edgeCorners[e][0] == corner ? edgeCorners[e][1] : edgeCorners[e][0]).ToList();
        }
    }
}
