/*
 * Returns the title or record sprite for a game id, where id 1 maps to element 0 and any id
 * outside 1 to the array length falls back to element 0.
 */
using UnityEngine;

public class GameTitleCache : MonoBehaviour {
    
    [SerializeField]
    private Sprite[] sprTitle= null;
    [SerializeField]
    private Sprite[] sprRecord= null;
    
    public Sprite GetGameTitle(int gameid)
    {
        if (gameid < 1 || gameid > sprTitle.Length)
        {
            return sprTitle[0];
        }

        return sprTitle[gameid-1];
    }

    public Sprite GetGameRecord(int gameid)
    {
        if (gameid < 1 || gameid > sprRecord.Length)
        {
            return sprRecord[0];
        }

        return sprRecord[gameid-1];
    }
    
}
