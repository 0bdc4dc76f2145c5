/*
 * Loads web images into UI images, keyed by the hash code of the URL. Each image is kept in
 * MemoryCacheManager's sprite or texture dictionary and in a file named by that hash under the
 * manager's path. A Set call filters the URL by extension and uses an in-memory entry when
 * present. Otherwise it shows the default and hands the URL, the target and a loader coroutine to
 * the manager. The loader downloads when no file exists and reads the local file otherwise.
 * Downloads write the re-encoded texture to disk before caching it, so later loads read the file.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.UI;
using System;

public class AsyncImageDownload : MonoBehaviour
{
    [SerializeField]
    private Sprite defaultSprite;
    [SerializeField]
    private Texture2D defaultTexture;

    /// <summary>
    /// Cache folder from MemoryCacheManager; the hash is appended with no separator in between.
    /// </summary>
    private string path => MemoryCacheManager.Instance().path;
    [HideInInspector]
    public string defaulturl = "placeholder";

    /// <summary>
    /// Cancels this component's coroutines and shows the default sprite; with no default set, the
    /// current sprite stays.
    /// </summary>
    public void ResetImage(Image img)
    {
        StopAllCoroutines();
        if (defaultSprite != null)
        {
            img.sprite = defaultSprite;
        }
    }

    /// <summary>
    /// An empty URL, or one containing none of .png, .jpg or .jpeg, leaves the image unchanged; it
    /// is a substring test, so the extension may appear anywhere in the URL.
    /// </summary>
    public void SetAsyncImage(string url, Image image)
    {
        StopAllCoroutines();
        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        if (!url.Contains(".png") && !url.Contains(".jpg") && !url.Contains(".jpeg"))
        {
            Debug.LogWarning("error image format：Only '.png' format could be used, AsyncImage url = " + url);
            return;
        }

        // The memory caches and the disk file all use this hash as key, so URLs with equal hash
        // codes share one entry.
        int hashCode = url.GetHashCode();

        if (MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic.ContainsKey(hashCode))
        {
            image.sprite = MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic[hashCode];
        }
        else
        {
            // The default stays visible until the loader replaces it.
            image.sprite = defaultSprite;
            if (!File.Exists(path + hashCode.ToString()))
            {
                MemoryCacheManager.Instance().RequestLoadImage(url, image, DownloadImage);
            }
            else
            {
                MemoryCacheManager.Instance().RequestLoadImage(url, image, LoadLocalImage);
            }
        }
    }
    /// <summary>
    /// Same flow as SetAsyncImage, but it sets a RectangleImage's texture through the texture cache
    /// and the rectangle loaders.
    /// </summary>
    public void SetAsyncRectangleImage(string url, RectangleImage image)
    {
        StopAllCoroutines();
        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        if (!url.Contains(".png") && !url.Contains(".jpg") && !url.Contains(".jpeg"))
        {
            Debug.LogWarning("error image format：Only '.png' format could be used, AsyncImage url = " + url);
            return;
        }

        int hashCode = url.GetHashCode();

        if (MemoryCacheManager.Instance().resourcesCacheTexture.cacheDic.ContainsKey(hashCode))
        {
            image.texture = MemoryCacheManager.Instance().resourcesCacheTexture.cacheDic[hashCode];
        }
        else
        {
            image.texture = defaultTexture;
            if (!File.Exists(path + hashCode.ToString()))
            {
                MemoryCacheManager.Instance().RequestLoadRectangleImage(url, image, DownloadRectangleImage);
            }
            else
            {
                MemoryCacheManager.Instance().RequestLoadRectangleImage(url, image, LoadLocalRectangleImage);
            }
        }
    }

    /// <summary>
    /// Hook applied to each downloaded rectangle texture before it is saved and cached. It receives
    /// null when the request failed and may return a replacement; SetGrayArea has the matching
    /// signature.
    /// </summary>
    public Func<Texture2D, Texture2D> downloadImageCallback;

    /// <summary>
    /// A failed request yields no texture and leaves the default in place; a success is written to
    /// disk even when the target image is null.
    /// </summary>
    IEnumerator DownloadImage(string url, Image image)
    {
        WWW www = new WWW(url);
        yield return www;
        Texture2D tex2d = string.IsNullOrEmpty(www.error) ? www.texture : null;

        if (tex2d != null)
        {
            // PNG is tried first, and JPG is used when PNG encoding gives nothing.
            byte[] bytes = tex2d.EncodeToPNG();
            if (bytes == null || bytes.Length == 0)
            {
                bytes = tex2d.EncodeToJPG();
            }
            int hashCode = url.GetHashCode();
            File.WriteAllBytes(path + hashCode.ToString(), bytes);

            // A pivot of (0,0) puts the sprite's origin at its bottom-left corner.
            Sprite temp = Sprite.Create(tex2d, new Rect(0, 0, tex2d.width, tex2d.height), new Vector2(0, 0));
            if (image != null)
            {
                // If another load cached this hash first, that sprite is shown and the new one
                // stays uncached, keeping one sprite per hash.
                if (!MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic.ContainsKey(hashCode))
                {
                    MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic.Add(hashCode, temp);
                    image.sprite = temp;
                }
                else
                {
                    image.sprite = MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic[hashCode];
                }
            }
        }
        if (www != null) {
            www.Dispose();
        }
    }

    IEnumerator DownloadRectangleImage(string url, RectangleImage image)
    {
        WWW www = new WWW(url);
        yield return www;
        Texture2D tex2d = string.IsNullOrEmpty(www.error) ? www.texture : null;

        // The hook's result decides what is saved and cached, so a hook that returns null stops
        // both.
        if (downloadImageCallback != null) {
            tex2d = downloadImageCallback(tex2d);
        }
        if (tex2d != null)
        {
            byte[] bytes = tex2d.EncodeToPNG();
            if (bytes == null || bytes.Length == 0)
            {
                bytes = tex2d.EncodeToJPG();
            }
            int hashCode = url.GetHashCode();
            File.WriteAllBytes(path + hashCode.ToString(), bytes);

            // The first texture cached for a hash wins, and later loads reuse it.
            if (!MemoryCacheManager.Instance().resourcesCacheTexture.cacheDic.ContainsKey(hashCode))
            {
                MemoryCacheManager.Instance().resourcesCacheTexture.cacheDic.Add(hashCode, tex2d);
                image.texture = tex2d;
            }
            else
            {
                image.texture = MemoryCacheManager.Instance().resourcesCacheTexture.cacheDic[hashCode];
            }
        }

        if (www != null)
        {
            www.Dispose();
        }
    }


    IEnumerator LoadLocalImage(string url, Image image)
    {
        int hashCode = url.GetHashCode();
        string filePath = "file:///" + path + hashCode.ToString();
        WWW www = new WWW(filePath);
        yield return www;

        Texture2D texture = www.texture;

        if (texture != null)
        {
            Sprite temp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));

            if (image != null)
            {
                if (!MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic.ContainsKey(hashCode))
                {
                    MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic.Add(hashCode, temp);
                    image.sprite = temp;
                }
                else
                {
                    image.sprite = MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic[hashCode];
                }
            }
        }

        if (www != null)
        {
            www.Dispose();
        }
    }


    /// <summary>
    /// Local counterpart of DownloadRectangleImage; the hook is not applied again because the file
    /// already holds the hooked result.
    /// </summary>
    IEnumerator LoadLocalRectangleImage(string url, RectangleImage image)
    {
        int hashCode = url.GetHashCode();
        string filePath = "file:///" + path + hashCode.ToString();
        WWW www = new WWW(filePath);
        yield return www;

        Texture2D texture = www.texture;

        if (texture != null)
        {
            if (!MemoryCacheManager.Instance().resourcesCacheTexture.cacheDic.ContainsKey(hashCode))
            {
                MemoryCacheManager.Instance().resourcesCacheTexture.cacheDic.Add(hashCode, texture);
                image.texture = texture;
            }
            else
            {
                image.texture = MemoryCacheManager.Instance().resourcesCacheTexture.cacheDic[hashCode];
            }
        }

        if (www != null)
        {
            www.Dispose();
        }
    }

  
    #region 圆形头像

    /// <summary>
    ///下载圆形头像
    /// </summary>
    public void SetAsyncCircleImage(string url, CircleImage image)
    {
        // Unlike the other setters, an empty URL resets the image to the default sprite; an
        // unsupported extension still leaves it unchanged.
        StopAllCoroutines();
        if (string.IsNullOrEmpty(url))
        {
            image.sprite = defaultSprite;
            return;
        }
        if (!url.Contains(".png") && !url.Contains(".jpg") && !url.Contains(".jpeg"))
        {
            Debug.LogWarning("error image format：Only '.png' format could be used, AsyncImage url = " + url);
            return;
        }

        int hashCode = url.GetHashCode();

        if (MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic.ContainsKey(hashCode))
        {
            image.sprite = MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic[hashCode];
        }
        else
        {
            image.sprite = defaultSprite;
            if (!File.Exists(path + hashCode.ToString()))
            {
                MemoryCacheManager.Instance().RequestLoadCircleImage(url, image, DownloadCircleImage);
            }
            else
            {
                MemoryCacheManager.Instance().RequestLoadCircleImage(url, image, LoadLocalCircleImage);

            }
        }
    }


    /// <summary>
    /// Same steps as DownloadImage for a CircleImage, sharing the sprite cache, so a URL loaded
    /// here is reused by plain images and the reverse.
    /// </summary>
    IEnumerator DownloadCircleImage(string url, CircleImage image)
    {
        WWW www = new WWW(url);
        yield return www;
        Texture2D tex2d = string.IsNullOrEmpty(www.error) ? www.texture : null;

        if (tex2d != null)
        {
            byte[] bytes = tex2d.EncodeToPNG();
            if (bytes == null || bytes.Length == 0)
            {
                bytes = tex2d.EncodeToJPG();
            }
            int hashCode = url.GetHashCode();
            File.WriteAllBytes(path + hashCode.ToString(), bytes);

            Sprite temp = Sprite.Create(tex2d, new Rect(0, 0, tex2d.width, tex2d.height), new Vector2(0, 0));
            if (image != null)
            {
                if (!MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic.ContainsKey(hashCode))
                {
                    MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic.Add(hashCode, temp);
                    image.sprite = temp;
                }
                else
                {
                    image.sprite = MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic[hashCode];
                }
            }
        }
       
        if (www != null)
        {
            www.Dispose();
        }
    }

    /// <summary>
    /// Local counterpart of DownloadCircleImage, adding the decoded sprite to the shared sprite
    /// cache.
    /// </summary>
    IEnumerator LoadLocalCircleImage(string url, CircleImage image)
    {
        int hashCode = url.GetHashCode();
        string filePath = "file:///" + path + hashCode.ToString();
        WWW www = new WWW(filePath);
        yield return www;

        Texture2D texture = www.texture;

        if (texture != null)
        {
            Sprite temp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));

            if (image != null)
            {
                if (!MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic.ContainsKey(hashCode))
                {
                    MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic.Add(hashCode, temp);
                    image.sprite = temp;
                }
                else
                {
                    image.sprite = MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic[hashCode];
                }
            }
        }

        if (www != null)
        {
            www.Dispose();
        }
    }
    #endregion
    /// <summary>
    /// 图片底部一块区域变暗，颜色乘以0.4
    /// </summary>
    /// <param name="texture"></param>
    /// <returns></returns>
    public Texture2D SetGrayArea(Texture2D texture)
    {
        // Darkens the bottom rows by multiplying each pixel's color, alpha included, by 0.4. Here
        // width holds the texture height and height holds its width. Rows 0 through round(width ×
        // 0.208) are changed, both ends inclusive, so a 100-pixel-high texture gets rows 0 to 21.
        // Apply uploads the edits, and the texture must be readable.
        int width = texture.height;

        int height = texture.width;
        for (int y = 0; y <= Mathf.RoundToInt(width * 0.208f); y++)
        {
            for (int x = 0; x <= height; x++)
            {
                Color color = texture.GetPixel(x, y);
                texture.SetPixel(x, y, color * 0.4f);
            }
        }

        texture.Apply();
        return texture;
    }
}
