/*
 * Resizes a texture in place by bilinear interpolation. Each target pixel is mapped back to a
 * fractional source position and blended from its four nearest source pixels.
 */
using UnityEngine;

/// <summary>
/// 头像图片的缩放
/// </summary>
public static class TextureUtility
{
    /// <summary>
    /// Scales the texture in place with bilinear filtering and returns the same texture.
    /// </summary>
    public static Texture2D ScaleBilinear(Texture2D tex, int newWidth, int newHeight)
    {
        Color[] srcColors = tex.GetPixels();
        int srcWidth = tex.width;
        int srcHeight = tex.height;
        Color[] newColors = new Color[newWidth * newHeight];

        // Corners map to corners. With 4 source and 7 target columns the ratio is 3/6 = 0.5, so
        // x=6 reads column 3.0. A one-pixel target uses ratio 0 and samples column 0.
        float ratioX = newWidth > 1 ? (float)(srcWidth - 1) / (newWidth - 1) : 0f;
        float ratioY = newHeight > 1 ? (float)(srcHeight - 1) / (newHeight - 1) : 0f;

        for (int y = 0; y < newHeight; y++)
        {
            float srcY = y * ratioY;
            int y0 = (int)srcY;
            // Clamping keeps the last row from reading past the edge, where the fraction is 0
            // anyway.
            int y1 = Mathf.Min(y0 + 1, srcHeight - 1);
            float fy = srcY - y0;
            for (int x = 0; x < newWidth; x++)
            {
                float srcX = x * ratioX;
                int x0 = (int)srcX;
                // For the example above, x=3 gives srcX 1.5, so columns 1 and 2 are blended half
                // and half.
                int x1 = Mathf.Min(x0 + 1, srcWidth - 1);
                float fx = srcX - x0;

                Color top = Color.Lerp(srcColors[y0 * srcWidth + x0], srcColors[y0 * srcWidth + x1], fx);
                Color bottom = Color.Lerp(srcColors[y1 * srcWidth + x0], srcColors[y1 * srcWidth + x1], fx);
                newColors[y * newWidth + x] = Color.Lerp(top, bottom, fy);
            }
        }

        // The source pixels were read earlier because Resize replaces the texture's contents;
        // Apply then uploads the new pixels.
        tex.Resize(newWidth, newHeight);
        tex.SetPixels(newColors);
        tex.Apply();
        return tex;
    }
}
