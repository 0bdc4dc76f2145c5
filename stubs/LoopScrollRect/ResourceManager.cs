// Stand-in for the LoopScrollRect widget (qiankanglai/LoopScrollRect): the base class of the vendored LoopVertical/HorizontalScrollRect and its SG object pool; every cell is made at once, no scrolling geometry is computed.
using System.Collections.Generic;
using UnityEngine;

namespace SG
{
    /// <summary>
    /// Pools of copies of prefabs loaded from Resources, keyed by the prefab's path. Pooled
    /// objects wait hidden under the manager's object, which lives across scene loads until
    /// it is destroyed; the next Instance then starts afresh.
    /// </summary>
    [DisallowMultipleComponent]
    public class ResourceManager : MonoBehaviour
    {
        private static ResourceManager mInstance;

        private class Pool
        {
            public GameObject prefab;
            public int size;
            public readonly Stack<PoolObject> available = new Stack<PoolObject>();
        }

        private readonly Dictionary<string, Pool> poolDict = new Dictionary<string, Pool>();

        public static ResourceManager Instance
        {
            get
            {
                if (mInstance == null)
                {
                    GameObject go = new GameObject("ResourceManager");
                    DontDestroyOnLoad(go);
                    mInstance = go.AddComponent<ResourceManager>();
                }
                return mInstance;
            }
        }

        /// <summary>Makes the pool of size copies of the prefab at poolName, once.</summary>
        public void InitPool(string poolName, int size, PoolInflationType type = PoolInflationType.DOUBLE)
        {
            if (poolDict.ContainsKey(poolName ?? ""))
            {
                return;
            }
            if (string.IsNullOrEmpty(poolName))
            {
                Debug.LogError("[ResourceManager] no prefab name for the pool");
                return;
            }
            GameObject prefab = Resources.Load<GameObject>(poolName);
            if (prefab == null)
            {
                Debug.LogError("[ResourceManager] Invalid prefab name for pooling: " + poolName);
                return;
            }
            Pool pool = new Pool();
            // the copies are made from a hidden copy, so each wakes (Awake) when it is first taken, not when the pool is made
            pool.prefab = Instantiate(prefab, transform, false);
            pool.prefab.SetActive(false);
            pool.prefab.name = prefab.name;
            poolDict[poolName] = pool;
            AddObjects(poolName, pool, size < 1 ? 1 : size);
        }

        /// <summary>
        /// Takes an object out of the pool, growing the pool if it is empty (the pool is made on
        /// first use if InitPool was not called). autoActive shows it.
        /// </summary>
        public GameObject GetObjectFromPool(string poolName, bool autoActive = true, int autoCreate = 0)
        {
            Pool pool;
            if (!poolDict.TryGetValue(poolName ?? "", out pool))
            {
                InitPool(poolName, autoCreate > 0 ? autoCreate : 1);
                if (!poolDict.TryGetValue(poolName ?? "", out pool))
                {
                    return null;
                }
            }
            if (pool.available.Count == 0)
            {
                AddObjects(poolName, pool, pool.size);
            }
            PoolObject po = pool.available.Pop();
            po.isPooled = false;
            GameObject result = po.gameObject;
            if (autoActive)
            {
                result.SetActive(true);
            }
            return result;
        }

        /// <summary>Puts a pooled object back, hidden; an object from no pool is destroyed.</summary>
        public void ReturnObjectToPool(GameObject go)
        {
            if (go == null)
            {
                return;
            }
            PoolObject po = go.GetComponent<PoolObject>();
            Pool pool;
            if (po == null || !poolDict.TryGetValue(po.poolName ?? "", out pool))
            {
                Debug.LogWarning("[ResourceManager] " + go.name + " is not a pooled instance");
                go.SetActive(false);
                go.transform.SetParent(transform, false);
                Destroy(go);
                return;
            }
            if (po.isPooled)
            {
                return;
            }
            go.SetActive(false);
            go.transform.SetParent(transform, false);
            po.isPooled = true;
            pool.available.Push(po);
        }

        private void AddObjects(string poolName, Pool pool, int count)
        {
            for (int i = 0; i < count; i++)
            {
                GameObject go = Instantiate(pool.prefab, transform, false);
                go.SetActive(false);
                go.name = pool.prefab.name;
                PoolObject po = go.GetComponent<PoolObject>();
                if (po == null)
                {
                    po = go.AddComponent<PoolObject>();
                }
                po.poolName = poolName;
                po.isPooled = true;
                pool.available.Push(po);
            }
            pool.size += count;
        }
    }
}
