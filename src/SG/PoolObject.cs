/*
 * Marker component holding a pool name and a pooled flag; it has no behavior.
 */
using UnityEngine;

namespace SG
{
    [AddComponentMenu("")]
    [DisallowMultipleComponent()]
    public class PoolObject : MonoBehaviour
    {
        public string poolName;
        public bool isPooled;
    }
}
