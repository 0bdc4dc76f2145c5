using UnityEngine;

public class MrJack_ChangeTheMap : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Clears the moved-piece reference on every map cell so no cell still remembers an obstacle
    /// from the previous state.
    /// </summary>
    public static void ChangeTheDefaultMap()
    {
        foreach (Transform mapTransform in MrJack_GameDefaultManager._mapTrans)
        {
            mapTransform.GetComponent<MrJack_MapUnit>().movedChess = null;
        }
    }
}
