/*
 * Holds the three caption arrow sprites that XPDropdown switches between when its list opens and
 * closes.
 */
using UnityEngine;

public class XPDropdownArrow : MonoBehaviour
{
    public Sprite gray_arrow_down;
    public Sprite blue_arrow_down;
    public Sprite blue_arrow_up;
}
