/*
 * Holds prefab references assigned in the Inspector and hands them out through a lazily cached
 * lookup of the scene object named "PrefabsManager".
 */
using UnityEngine;

public class Spice_PrefabsManager : MonoBehaviour {

    public GameObject animCoin;
	public GameObject animSpiceLittle;
    public GameObject animSpiceSmall;
    public GameObject animAddSpiceScore;
    public GameObject audioManager;
    public GameObject handCardPos;
    public GameObject handTraderCard;
    public GameObject playerHandTraderCard;
    public GameObject spiceOnCard;
    public GameObject tableScoreCard;
    public GameObject tableTraderCard;

    private static Spice_PrefabsManager instance;
    /// <summary>
    /// Returns null while no object of that name exists. The cached reference is reused until
    /// Unity's null check reports it destroyed, and then it is looked up again.
    /// </summary>
    public static Spice_PrefabsManager Instance()
    {
        if (instance == null && GameObject.Find("PrefabsManager") != null)
        {
            instance = GameObject.Find("PrefabsManager").GetComponent<Spice_PrefabsManager>();
        }
        return instance;
    }
}
