/*
 * Holds inspector-assigned prefab references (hand card, audio manager, gold number, card
 * background, money animations) and contains no logic.
 */
using UnityEngine;
using DG.Tweening;

public class Art_ResourceRoot : MonoBehaviour {
    public GameObject prefab_HandCard;
    public GameObject prefab_AudioManager;
    public GameObject prefab_GoldNum;
    public GameObject prefab_BgImageCard;

    public GameObject prefab_Anim_Money_X;
    public GameObject prefab_Anim_Money_Pocket;
}
