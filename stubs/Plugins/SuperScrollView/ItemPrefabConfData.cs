// Stand-in for the SuperScrollView list widget (Asset Store, with the app's drag hooks): items are made for every index by the list's callback; no layout or scrolling is computed.
using System;
using UnityEngine;

namespace SuperScrollView
{
    /// <summary>One entry of a list's item prefabs; NewListViewItem picks it by the prefab's name.</summary>
    [Serializable]
    public class ItemPrefabConfData
    {
        public GameObject mItemPrefab;
    }
}
