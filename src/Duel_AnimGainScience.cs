/*
 * Plays the animation for a player gaining a science symbol. Play starts AnimStart on the supplied
 * MonoBehaviour, which opens the scene's AnimPanelGainScience panel and lays the player's existing
 * science icons on numbered slots. It fades the new icon in on the next slot, then hides the
 * panel, flies every icon to the player's avatar, destroys them and calls OnAnimFinish. The slots
 * come from content_self or content_oppo, depending on whether the player is the local one.
 * imageScienceObjects holds the icons between these steps.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/*
 * 使用图纸动画类
 */
public class Duel_AnimGainScience {
    public EventAnimFinish eventAnimFinish;
    private MonoBehaviour monoBehaviour;
    private Duel_PlayerInfo playerInfo;
    private Duel_PanelPlayerInfo panelPlayerInfo;
    private int newScienceID;
    private GameObject panelGainScienceObject;
    private GameObject[] imageScienceObjects;
    public Duel_AnimGainScience(MonoBehaviour monoBehaviour, int newScienceID, Duel_PanelPlayerInfo panelPlayerInfo, Duel_PlayerInfo playerInfo) {
        this.monoBehaviour = monoBehaviour;
        this.newScienceID = newScienceID;
        this.panelPlayerInfo = panelPlayerInfo;
        this.playerInfo = playerInfo;
    }

    public void Play() {
        monoBehaviour.StartCoroutine(AnimStart());
    }

    private IEnumerator AnimStart() {
        float move_time = 1;

        // Replays cut the hold and fly-back times from 1 second to 0.5 seconds, while the
        // 1.5-second fade-in is unchanged.
        if (Duel_Game.runMode == RunMode.Replay) {
            move_time = 0.5f;
        }

        GameObject canvas = GameObject.Find("/Canvas");
        panelGainScienceObject = canvas.transform.Find("AnimPanelGainScience").gameObject;
        panelGainScienceObject.SetActive(true);

        // The count covers every science with a positive amount, the new one included, so the
        // array keeps one slot for it after the existing icons are placed.
        int imageScienceTotal = 0;
        foreach (int scienceId in playerInfo.ownScience.Keys) {
            if (playerInfo.ownScience[scienceId] > 0) {
                imageScienceTotal++;
            }
        }

        imageScienceObjects = new GameObject[imageScienceTotal];
        Transform transStart = panelPlayerInfo.transform.Find("BtnMenu/PlayerInfo/ImageAvatar");
        int index = 0;
        foreach (int scienceId in playerInfo.ownScience.Keys) {
            // The new science is skipped here so it can appear separately later. Slots are
            // numbered from 1, so the icon at index 0 goes to Pos_1. With three existing sciences,
            // the new one lands on Pos_4.
            if (playerInfo.ownScience[scienceId] == 0 || scienceId == newScienceID) {
                continue;
            }

            Transform transPos;
            if (playerInfo.playerId == Duel_Game.Instance().GetSelfPlayerInfo().playerId) {
                transPos = panelGainScienceObject.transform.Find("content_self/Pos_" + (index + 1));
            } else {
                transPos = panelGainScienceObject.transform.Find("content_oppo/Pos_" + (index + 1));
            }
            imageScienceObjects[index] = GameObject.Instantiate(Duel_Game.Instance().resourceRoot.prefab_ImageScience);
            imageScienceObjects[index].GetComponent<Image>().sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteScienceAnim(scienceId);
            imageScienceObjects[index].transform.SetParent(GameObject.Find("/Canvas").transform);
            imageScienceObjects[index].transform.localScale = new Vector3(1, 1, move_time);
            imageScienceObjects[index].transform.position = transPos.position;
            index++;
        }

        yield return new WaitForSeconds(move_time);
        Transform transPos2;
        if (playerInfo.playerId == Duel_Game.Instance().GetSelfPlayerInfo().playerId) {
            transPos2 = panelGainScienceObject.transform.Find("content_self/Pos_" + (index + 1));
        } else {
            transPos2 = panelGainScienceObject.transform.Find("content_oppo/Pos_" + (index + 1));
        }
        imageScienceObjects[index] = GameObject.Instantiate(Duel_Game.Instance().resourceRoot.prefab_ImageScience);
        imageScienceObjects[index].transform.SetParent(GameObject.Find("/Canvas").transform);
        imageScienceObjects[index].transform.localScale = new Vector3(1, 1, 1);

        Image imageScience = imageScienceObjects[index].GetComponent<Image>();
        imageScience.sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteScienceAnim(newScienceID);
        imageScience.transform.position = transPos2.position;
        // Starts fully transparent so the following DOFade brings the icon in over 1.5 seconds.
        imageScience.color = new Color(255, 255, 255, 0);
        imageScience.DOFade(1, 1.5f);

        yield return new WaitForSeconds(1.5f);
        panelGainScienceObject.SetActive(false);

        // The fly-back move and the shrink to 0.4 both use move_time, and so does the wait after
        // them, so the icons are destroyed only once they arrive.
        foreach (GameObject imageScienceObject in imageScienceObjects) {
            imageScienceObject.transform.DOMove(transStart.position, move_time);
            imageScienceObject.transform.DOScale(new Vector3(0.4f, 0.4f, 0.4f), move_time);
        }

        yield return new WaitForSeconds(move_time);

        foreach (GameObject imageScienceObject in imageScienceObjects) {
            GameObject.Destroy(imageScienceObject);
        }

        OnAnimFinish();
    }
    public void OnAnimFinish() {
        // Null-checked, so the animation can run with no listener attached.
        if(eventAnimFinish != null) {
            eventAnimFinish();
        }
        
    }

    public delegate void EventAnimFinish();
}    
