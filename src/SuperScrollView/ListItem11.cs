/*
 * Holds inspector-set references to a list item's button, label and waiting icon.
 */
using UnityEngine;
using UnityEngine.UI;
namespace SuperScrollView
{
    public class ListItem11 : MonoBehaviour
    {
        public Button mRootButton;
        public Text mText;
        public GameObject mWaitingIcon;
    }
}
