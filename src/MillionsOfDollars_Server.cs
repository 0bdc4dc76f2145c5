using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds no state or behaviour; Start and Update are both empty.
/// </summary>
public class MillionsOfDollars_Server : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
