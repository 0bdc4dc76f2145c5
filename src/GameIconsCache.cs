/*
 * Persistent singleton holding game icon sprites; later copies destroy themselves in Awake.
 */
using UnityEngine;

public class GameIconsCache : MonoBehaviour {

	[SerializeField]
	private Sprite[] sprGameIcon;

	private static GameIconsCache instance = null;

	public static GameIconsCache Instance()
	{
		return instance;
	}


	void Awake()
	{
		if (instance == null) 
		{
			instance = this;
			DontDestroyOnLoad (gameObject);
		} 
		else if (instance != this) 
		{
			Destroy (gameObject);
			return;
		}
	}

	/// <summary>
	/// Ids are 1-based. Ids below 1 or above the array length get the first sprite, so ids 0 and 1
	/// return the same icon.
	/// </summary>
	public Sprite GetGameIcon(int gameid)
	{
		if (gameid<1 || gameid>sprGameIcon.Length)
			return sprGameIcon [0];

		return sprGameIcon [gameid - 1];
	}
}
