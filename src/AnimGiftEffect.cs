/*
 * Holds the start and end sprites of a gift animation for other code to read.
 */
using UnityEngine;

public class AnimGiftEffect : MonoBehaviour
{
	[SerializeField]
	public Sprite startIcon;
	[SerializeField]
	public Sprite endIcon;
}
