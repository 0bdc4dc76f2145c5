using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A player holding more than 10 spices gives the extra ones back. The spice tokens left over the
/// player's heap by the last action animation are kept for the spices that stay; the others fly
/// back to the table.
/// </summary>
public class Spice_AnimSendbackSpice
{
    public delegate void EventOnAnimFinish(int userid, Spice_SpiceGroup spiceGroup);
    public float costTime = 0.5f;

    private List<Spice_AnimSpiceObject> allObjectSpiceList = null;

    public Spice_AnimSendbackSpice(List<Spice_AnimSpiceObject> allObjectSpiceList)
    {
        this.allObjectSpiceList = allObjectSpiceList;
    }

    public void Play(Spice_Game game, int userid, Spice_SpiceGroup spiceGroup, EventOnAnimFinish eventOnAnimFinish)
    {
        game.StartCoroutine(AnimStart(game, userid, spiceGroup, eventOnAnimFinish));
    }

    private IEnumerator AnimStart(Spice_Game game, int userid, Spice_SpiceGroup spiceGroup, EventOnAnimFinish eventOnAnimFinish)
    {
        Spice_AudioManager.Instance.PlayGame1AudioSource("music_put_spice");
        // Left: how many of each type stay with the player (yellow, red, green, brown).
        int[] keepNums = new int[] { spiceGroup.yellow_num, spiceGroup.red_num, spiceGroup.green_num, spiceGroup.brown_num };
        List<Spice_AnimSpiceObject> sendbackList = new List<Spice_AnimSpiceObject>();
        List<Spice_AnimSpiceObject> keepList = new List<Spice_AnimSpiceObject>();
        foreach (Spice_AnimSpiceObject objectSpice in allObjectSpiceList)
        {
            // Tokens already destroyed by an earlier send back are skipped.
            if (objectSpice == null)
            {
                continue;
            }
            int spiceType = objectSpice.GetFromSpiceType();
            if (spiceType >= 0 && spiceType < keepNums.Length && keepNums[spiceType] > 0)
            {
                keepNums[spiceType]--;
                keepList.Add(objectSpice);
            }
            else
            {
                sendbackList.Add(objectSpice);
            }
        }

        foreach (Spice_AnimSpiceObject objectSpice in sendbackList)
        {
            objectSpice.transform.DOMove(game.panelTable.transform.position, costTime);
        }
        yield return new WaitForSeconds(costTime);

        foreach (Spice_AnimSpiceObject objectSpice in sendbackList)
        {
            GameObject.Destroy(objectSpice.gameObject);
        }
        foreach (Spice_AnimSpiceObject objectSpice in keepList)
        {
            GameObject.Destroy(objectSpice.gameObject);
        }
        allObjectSpiceList.Clear();

        if (eventOnAnimFinish != null)
        {
            eventOnAnimFinish(userid, spiceGroup);
        }
    }
}
