/*
 * Each Get method prefixes a subfolder and calls LoadPrefab. LoadPrefab loads from Resources under
 * MrJack/Prefabs/ and caches by the relative path, so GetUIPrefab("Foo") loads
 * MrJack/Prefabs/UI/Foo once and returns the stored asset after that.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the MrJack prefabs from Resources by name and keeps each one after the first load.
/// </summary>
public class MrJack_GameResourcesManager
{
    private static MrJack_GameResourcesManager _instance;

    private const string PREFAB_PATH = "MrJack/Prefabs/";

    /// <summary>
    /// Keys are paths relative to PREFAB_PATH, including the subfolder.
    /// </summary>
    private Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();

    public static MrJack_GameResourcesManager Instance()
    {
        if (_instance == null)
        {
            _instance = new MrJack_GameResourcesManager();
        }
        return _instance;
    }

    //通用预制体
    public GameObject GetPrefab(string name)
    {
        return LoadPrefab(name);
    }

    //UI面板
    public GameObject GetUIPrefab(string name)
    {
        return LoadPrefab("UI/" + name);
    }

    //结算界面元素
    public GameObject GetEndGamePrefab(string name)
    {
        return LoadPrefab("EndGame/" + name);
    }

    //角色卡片列表中的卡片
    public GameObject GetRoleCardListPrefab(string name)
    {
        return LoadPrefab("RoleCardList/" + name);
    }

    //不在场证明卡片
    public GameObject GetInnocentCardPrefab(string name)
    {
        return LoadPrefab("InnocentCard/" + name);
    }

    //放大的角色卡片
    public GameObject GetLargeCardPrefab(string name)
    {
        return LoadPrefab("LargeCard/" + name);
    }

    //右边栏回合卡片
    public GameObject GetRoundCardPrefab(string name)
    {
        return LoadPrefab("RoundCard/" + name);
    }

    /// <summary>
    /// The returned object is the loaded asset, not a scene instance.
    /// </summary>
    GameObject LoadPrefab(string path)
    {
        GameObject prefab;
        // A cached null, from a missing resource or a destroyed asset, counts as a miss, so the
        // load is retried on every call and null is returned until the resource exists.
        if (!_prefabs.TryGetValue(path, out prefab) || prefab == null)
        {
            prefab = Resources.Load<GameObject>(PREFAB_PATH + path);
            _prefabs[path] = prefab;
        }
        return prefab;
    }
}
