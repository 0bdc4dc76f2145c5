/*
 * Widens the gap between characters of a UI Text by shifting its mesh vertices to the right.
 * ModifyMesh splits the text at '\n' into Line spans of the vertex stream, counting six stream
 * entries per character quad. It then moves each character after the first in its line by
 * _textSpacing times that character's position in the line.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Span of one text line in the triangle stream: length characters occupy length*6 entries, from
/// StartVertexIndex to EndVertexIndex inclusive.
/// </summary>
public class Line
{
    private int _startVertexIndex; // 开始位置的顶点索引
    private int _endVertexIndex; // 结束位置的顶点索引
    private int _vertexCount; // 字符个数

    public Line(int startVertexIndex, int length)
    {
        _startVertexIndex = startVertexIndex;
        _endVertexIndex = length * 6 - 1 + startVertexIndex;
        _vertexCount = length * 6;
    }

    public int StartVertexIndex
    {
        get { return _startVertexIndex; }
    }

    public int EndVertexIndex
    {
        get { return _endVertexIndex; }
    }

    public int VertexCount
    {
        get { return _vertexCount; }
    }
}

[AddComponentMenu("UI/Effects/TextSpacing")]
public class LLLineSpacing : BaseMeshEffect
{
    public float _textSpacing = 1f;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive() || vh.currentVertCount == 0)
        {
            return;
        }

        var text = GetComponent<Text>();
        if (text == null)
        {
            Debug.LogError("Missing Text component");
            return;
        }

        List<UIVertex> vertexList = new List<UIVertex>();
        vh.GetUIVertexStream(vertexList);
        int count = vh.currentIndexCount;

        UIVertex vertex;
        string[] lines = text.text.Split('\n');
        Line[] mLine = new Line[lines.Length];

        // Every line but the last counts one extra quad for its '\n'. A lone line takes the first
        // branch, so the bounds check below skips the extra slot past it.
        for (int i = 0; i < mLine.Length; i++)
        {
            if (i == 0)
            {
                mLine[i] = new Line(0, lines[i].Length + 1);
            }
            else if (i > 0 && i < mLine.Length - 1)
            {
                mLine[i] = new Line(mLine[i - 1].EndVertexIndex + 1, lines[i].Length + 1);
            }
            else
            {
                mLine[i] = new Line(mLine[i - 1].EndVertexIndex + 1, lines[i].Length);
            }
        }

        for (int i = 0; i < mLine.Length; i++)
        {
            for (int j = mLine[i].StartVertexIndex + 6; j <= mLine[i].EndVertexIndex; j++)
            {
                if (j < 0 || j >= vertexList.Count)
                {
                    continue;
                }

                vertex = vertexList[j];
                // Example with spacing 1: the line's second character (entries start+6..start+11)
                // moves 1 unit, and the third moves 2.
                vertex.position += new Vector3(_textSpacing * ((j - mLine[i].StartVertexIndex) / 6), 0, 0);
                vertexList[j] = vertex;

                // Stream entries 0, 1, 2 and 4 of each group map to quad vertices 0, 1, 2 and 3 at
                // base (j/6)*4; entries 3 and 5 repeat vertices already written.
                if (j % 6 <= 2)//左下角
                {
                    vh.SetUIVertex(vertex, (j / 6) * 4 + (j % 6));
                }
                else if (j % 6 == 4)
                {
                    vh.SetUIVertex(vertex, (j / 6) * 4 + (j % 6) - 1);
                }
            }
        }
    }
}
