/*
 * Static helpers for deep copies through binary serialization, random integers and scaling
 * coordinates to the screen, plus a plain holder of per-player score fields.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using UnityEngine;
using UnityEngine.UI;

internal class Spice_Tools
{
    //深度复制
    public static T Clone<T>(T RealObject)
    {
        using (Stream objectStream = new MemoryStream())
        {
            //利用 System.Runtime.Serialization序列化与反序列化完成引用对象的复制
            IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            formatter.Serialize(objectStream, RealObject);
            // The stream is rewound to its start so Deserialize reads the bytes just written, and
            // the copy works only for types the formatter can serialize.
            objectStream.Seek(0, SeekOrigin.Begin);
            return (T)formatter.Deserialize(objectStream);
        }
    }

    public static int Random(int min , int max)
    {
        byte[] guidArr = Guid.NewGuid().ToByteArray();
        // Each call seeds a new generator from four bytes of a fresh Guid, and Next excludes max,
        // so Random(1, 4) returns 1, 2 or 3.
        int randomInt = BitConverter.ToInt32(guidArr, 0);
        int result = new System.Random(randomInt).Next(min, max);
        return result;
    }

    public static float TransformToDeviceX(int x)
    {
        // Scales by Screen.width / 750, so x = 375 on a 1500-pixel-wide screen gives 750.
        return ((float)x) / 750 * Screen.width;
    }

    public static float TransformToDeviceY(int y)
    {
        return ((float)y) / 1334 * Screen.height;
    }
}

public class Spice_PlayerScores
{
    public int playerId; //玩家Id
    public int score; //玩家总分数
    public int score1; //玩家场景牌得分数
    public int score2; //玩家额外得分数
    public int score3; //玩家商队得分数
}
