/*
 * Offers Inspector-callable helpers that fill, refill or clear the LoopScrollRect on the same
 * GameObject. RequireComponent ensures that component exists.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SG
{
    [RequireComponent(typeof(LoopScrollRect))]
    [DisallowMultipleComponent()]
    public class InitOnStart : MonoBehaviour
    {
        public void Refresh()
        {
            LoopScrollRect rect = this.GetComponent<LoopScrollRect>();
            if(rect!=null)
            {
                // Existing cells are just redrawn; an empty content is filled starting from index
                // 0.
                if(rect.content.childCount>0)
                {
                    rect.RefreshCells();
                }
                else
                {
                    rect.RefillCells(0);
                }
            }
        }
        public void Refill()
        {
            LoopScrollRect rect = this.GetComponent<LoopScrollRect>();
            if (rect != null)
            {
                // Always rebuilds from the first item, unlike Refresh.
                rect.RefillCells(0);
            }
        }
        public void ClearScrollView()
        {
            LoopScrollRect loop = GetComponent<LoopScrollRect>();
            loop.ClearCells();
        }
    }
}
