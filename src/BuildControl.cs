using UnityEngine;

/// <summary>
/// A build spot where tiles and roads meet; tiles list the spots around them and a road the spots
/// at its two ends.
/// </summary>
public class BuildControl : MonoBehaviour
{
}
