/*
 * Holds inspector-set references to a list item's root, label, arrow and waiting icon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SuperScrollView
{
    public class ListItem0 : MonoBehaviour
    {
        public GameObject mRoot;
        public Text mText;
        public GameObject mArrow;
        public GameObject mWaitingIcon;
    }
}
