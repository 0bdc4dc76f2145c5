/*
 * Supplies list cells from a named pool managed by ResourceManager and returns them to it. The
 * pool is created on the first GetObject call for this instance.
 */
using System;
using SG;

namespace UnityEngine.UI
{
    [Serializable]
    public class LoopScrollPrefabSource
    {
        public string prefabName;
        public int poolSize = 10;

        private bool inited = false;

        public virtual GameObject GetObject()
        {
            if (!inited)
            {
                // The pool starts at poolSize objects, and the DOUBLE inflation type is passed in.
                ResourceManager.Instance.InitPool(prefabName, poolSize, PoolInflationType.DOUBLE);
                inited = true;
            }
            return ResourceManager.Instance.GetObjectFromPool(prefabName, true, 0);
        }

        public virtual void ReturnObject(Transform go)
        {
            // Cells get a chance to react to ScrollCellReturn before they go back to the pool; a
            // missing receiver is not an error.
            go.SendMessage("ScrollCellReturn", SendMessageOptions.DontRequireReceiver);
            ResourceManager.Instance.ReturnObjectToPool(go.gameObject);
        }
    }
}
