/*
 * Holds a skill slot's icon, number display and count.
 */
using UnityEngine;
using UnityEngine.UI;

public class Gizmos_SkillControl : MonoBehaviour
{
    public Image skillImage;

    public GameObject gameObject_num;

    public Image numImage;

    [HideInInspector]
    public int num;
}
