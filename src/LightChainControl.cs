using UnityEngine;

/// <summary>
/// 光链: stretches from where it stands to target, following the target while it moves.
/// </summary>
public class LightChainControl : MonoBehaviour
{
    [HideInInspector]
    public Transform target;

    void Update()
    {
        if (target != null)
        {
            Vector3 direction = target.position - transform.position;
            transform.rotation = Quaternion.FromToRotation(Vector3.right, direction);
        }
    }
}
