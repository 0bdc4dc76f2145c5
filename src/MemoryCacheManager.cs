/*
 * Provides a lazily created singleton that holds int-keyed sprite and texture caches and runs
 * image loads one at a time. Each request becomes a CoroutineItem appended to a list. A single
 * LoadImage coroutine works on the list head, waits for the caller's loader to finish, removes it
 * and starts itself again for the next item. The first Awake also makes sure an ImageCache folder
 * exists under persistentDataPath.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;

/// <summary>
/// Only wraps a dictionary; nothing in this type adds, evicts or bounds entries.
/// </summary>
public class ResourcesCache<T> 
{
    public Dictionary<int, T> cacheDic;

    public ResourcesCache() 
    {
        cacheDic = new Dictionary<int, T>();
    }
}

/// <summary>
/// Each request sets one image target and its matching loader. LoadImage checks img, then
/// circleImg, then rectangleImg, and an item with none set is just removed.
/// </summary>
public class CoroutineItem
{
    /// <summary>
    /// 图片路径(前缀)
    /// </summary>
    public string url;                
    /// <summary>
    /// 普通方形图片
    /// </summary>
    public Image img;
    /// <summary>
    /// 圆形头像
    /// </summary>
    public CircleImage circleImg    = null;
    /// <summary>
    /// 圆角矩形
    /// </summary>
    public RectangleImage rectangleImg = null;
    /// <summary>
    /// 获取普通头像图片
    /// </summary>
    public System.Func<string, Image, IEnumerator> loadImageFunc;
    /// <summary>
    /// 获取圆形头像
    /// </summary>
    public System.Func<string, CircleImage, IEnumerator> loadCircleImageFunc;
    /// <summary>
    /// 获取矩形图片
    /// </summary>
    public System.Func<string, RectangleImage, IEnumerator> loadRectangleImageFunc;
}

public class MemoryCacheManager : MonoBehaviour
{
    private static MemoryCacheManager instance = null;

    public ResourcesCache<Sprite> resourcesCacheSprite;
    public ResourcesCache<Texture2D> resourcesCacheTexture;

    /* 在使用多协程加载图片时, 很容易crash, 原因 StartCoroutine LoadImage() 时候可能刚好进入WWW, 等到进行链接时, 可能回调函数传进来的值已经发生改变了 */
    List<CoroutineItem> CoroutineItemList;
    /// <summary>
    /// Null when no loader is running; otherwise it is the same item as CoroutineItemList[0].
    /// </summary>
    CoroutineItem curCoroutineItem = null;

    public string path;

    /// <summary>
    /// AddComponent runs Awake at once on the new active GameObject, so instance is already set
    /// when it is returned.
    /// </summary>
    public static MemoryCacheManager Instance()
    {
        if (instance == null)
        {
            GameObject obj = new GameObject();
            obj.AddComponent<MemoryCacheManager>();
            obj.name = "MemoryCacheManager";
        }
        return instance;
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            instance.resourcesCacheSprite = new ResourcesCache<Sprite>();
            instance.resourcesCacheTexture = new ResourcesCache<Texture2D>();
            instance.CoroutineItemList = new List<CoroutineItem>();

            //图片缓存目录
            path = Application.persistentDataPath + "/ImageCache/";
            if (!Directory.Exists(path))
            {
                //创建文件夹
                Directory.CreateDirectory(path);
            }
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Example: with three requests in one frame, the first starts LoadImage, and the other two
    /// wait in the list and run in order as each one finishes.
    /// </summary>
    public void RequestLoadImage(string url, Image image, System.Func<string, Image, IEnumerator> func)
    {
        CoroutineItem coroutineItem = new CoroutineItem();
        coroutineItem.url = url;
        coroutineItem.img = image;
        coroutineItem.loadImageFunc = func;
        instance.CoroutineItemList.Add(coroutineItem);

        if (curCoroutineItem == null)
        {
            curCoroutineItem = coroutineItem;
            StartCoroutine(LoadImage());
        }
    }

    public void RequestLoadCircleImage(string url, CircleImage image, System.Func<string, CircleImage, IEnumerator> func)
    {
        CoroutineItem coroutineItem = new CoroutineItem();
        coroutineItem.url = url;
        coroutineItem.circleImg = image;
        coroutineItem.loadCircleImageFunc = func;
        instance.CoroutineItemList.Add(coroutineItem);

        if (curCoroutineItem == null)
        {
            curCoroutineItem = coroutineItem;
            StartCoroutine(LoadImage());
        }
    }

    public void RequestLoadRectangleImage(string url, RectangleImage image, System.Func<string, RectangleImage, IEnumerator> func)
    {
        CoroutineItem coroutineItem = new CoroutineItem();
        coroutineItem.url = url;
        coroutineItem.rectangleImg = image;
        coroutineItem.loadRectangleImageFunc = func;
        instance.CoroutineItemList.Add(coroutineItem);

        if (curCoroutineItem == null)
        {
            // Same item as coroutineItem here, since an idle manager has an empty list.
            curCoroutineItem = instance.CoroutineItemList[0];
            StartCoroutine(LoadImage());
        }
    }

    IEnumerator LoadImage()
    {
        /* 加载普通的方形头像图片 */
        if (curCoroutineItem.img != null)
            yield return StartCoroutine(curCoroutineItem.loadImageFunc(curCoroutineItem.url, curCoroutineItem.img));
        /* 加载圆形头像 */
        else if (curCoroutineItem.circleImg != null)
            yield return StartCoroutine(curCoroutineItem.loadCircleImageFunc(curCoroutineItem.url, curCoroutineItem.circleImg));
        /* 加载圆角矩形图片 */
        else if (curCoroutineItem.rectangleImg != null)
            yield return StartCoroutine(curCoroutineItem.loadRectangleImageFunc(curCoroutineItem.url, curCoroutineItem.rectangleImg));

        // The head is removed only after the loader coroutine returns, and the next item starts in
        // a fresh coroutine rather than a loop.
        CoroutineItemList.RemoveAt(0);
        if (CoroutineItemList.Count > 0)
        {
            curCoroutineItem = CoroutineItemList[0];
            StartCoroutine(LoadImage());
        }
        else
            curCoroutineItem = null;
    }
}
