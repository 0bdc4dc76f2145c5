/*
 * A component that pairs a DishBean with an emptiness flag and passes each Click to the assigned
 * callback along with itself.
 */
using System;
using UnityEngine;

namespace Bricks
{
    public class DishControl : MonoBehaviour
    {
        public DishBean dishBean;
        public bool isEmpty = true;
        public Action<DishControl> clickCallBack = null;
        public void Click()
        {
            // Click does nothing while no callback is set.
            if(clickCallBack != null)
            {
                clickCallBack(this);
            }
        }
    }
}
