/*
 * Holds prefab references assigned in the Unity inspector. The class has no logic of its own, so
 * each field stays null until it is set on the GameObject.
 */
using UnityEngine;

public class Duel_ResourceRoot : MonoBehaviour {
    public GameObject prefab_TableEraCard;
    public GameObject prefab_HandEraCard;
    public GameObject prefab_AbandonEraCard;
    public GameObject prefab_TakeEraCard;
    public GameObject prefab_SeeEraCardItem;
    public GameObject prefab_WonderImageCard;
    public GameObject prefab_ImageDestroyCard;
    public GameObject prefab_ImageScience;
    public GameObject prefab_Item_calculate;
    public GameObject prefab_AnimGold;
    public GameObject prefab_AnimScore;
}
