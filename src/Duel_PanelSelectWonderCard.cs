/*
 * Drafting panel for wonder cards: InitWonderCardsData takes the draft list and a turn from 0 to
 * 5, shows four of the cards and sets how many must be picked. Clicks toggle selection circles and
 * selectedCardIDs, and confirm sends the picks with the turn to the server, or advances the
 * tutorial guide, and then blocks further confirms. When a player's picks are reported,
 * SelectedWondersFinshed hides the chosen cards, flies them to that player's wonder slots and
 * hands off to Duel_Game once the animation ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Duel_PanelSelectWonderCard : MonoBehaviour {

    /// <summary>
    /// The four ids on show, with entry i drawn in "Pos i/Card i"; -1 hides that slot.
    /// </summary>
    private List<int> wonderCardIDs;
    /// <summary>
    /// Sent back with the picks so that the server knows which draft turn they answer.
    /// </summary>
    private int turn;
    private List<int> selectedCardIDs = new List<int>();
    /// <summary>
    /// Number of cards to pick this turn; 2 switches clicks to multi-select, anything else to
    /// single-select.
    /// </summary>
    private int maxNum = 1;
    /// <summary>
    /// Gates the confirm action and sets the confirm button's interactable state in InitPanelData.
    /// </summary>
    private bool isEnable = true;
    /// <summary>
    /// Picks needed per turn, indexed by turn: for example turn 1 needs 2 cards and turn 2 needs 1.
    /// </summary>
    private int[] selectednum = new int[6] {1, 2, 1, 1, 2, 1 }; 

    public void InitWonderCardsData(List<int> wonderCardIDs,int turn)
    {
        // A turn outside 0 to 5 hides the panel and keeps the earlier state.
        if (turn < 0 || turn >= selectednum.Length)
        {
            gameObject.SetActive(false);
            return;
        }
        this.turn = turn;
        // Turns 0 to 2 show entries 0 to 3, and turns 3 to 5 show entries 4 to 7, so GetRange
        // needs at least four entries, or eight for the later turns.
        if (turn <= 2)
            this.wonderCardIDs = wonderCardIDs.GetRange(0, 4);
        else
            this.wonderCardIDs = wonderCardIDs.GetRange(4, 4);
        maxNum = selectednum[turn];
        // Earlier picks are dropped so that each turn starts with none selected.
        selectedCardIDs.Clear();
        InitPanelData();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// A null or empty title leaves the current title in place.
    /// </summary>
    public  void UpdateTitleHint(string title)
    {
        if (title == null || title.Length <= 0)
        {
            return;
        }
        Text textTile= transform.Find("Content/TextTitle").GetComponent<Text>();
        textTile.text = title;
    }

    /// <summary>
    /// Clears every selection circle, draws each card image and hides the info box; the button
    /// state and panel activation are set even when no ids are stored.
    /// </summary>
    void InitPanelData()
    {
        if (wonderCardIDs != null)
        {
            var textTile = transform.Find("Content/TextTitle").GetComponent<Text>();
            textTile.text = string.Format("请选择{0}张奇观卡", maxNum);

            Transform wondercards = transform.Find("Content/WonderCards").transform;
            for (int index=0;index<wondercards.childCount;++index)
            {
                var imageSelected = wondercards.GetChild(index).Find("Card" + index+ "/ImageSelectedCircle").GetComponent<Image>();
                imageSelected.gameObject.SetActive(false);
            }


            for (int index = 0; index < wonderCardIDs.Count; ++index)
            {
                var cardItem = transform.Find("Content/WonderCards/Pos" + index +"/Card" + index).transform;
                if (wonderCardIDs[index] != -1)
                {
                    cardItem.gameObject.SetActive(true);
                    var imageCard = cardItem.Find("ImageCard").GetComponent<Image>();
                    imageCard.gameObject.SetActive(true);
                    imageCard.sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteWonderCard(wonderCardIDs[index]);
                }
                else
                {
                    cardItem.gameObject.SetActive(false);
                }
            }
            transform.Find("Content/CardInfo").gameObject.SetActive(false);
        }
        transform.Find("Content/Button").GetComponent<Button>().interactable=isEnable;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Redraws with the new flag, which clears the circles but not selectedCardIDs; disabling also
    /// drops maxNum to 1, which puts clicks into single-select mode.
    /// </summary>
    public void SetSelectedEnable(bool enable)
    {
        isEnable = enable;
        InitPanelData();
        if (!enable)
        {
            maxNum = 1;
        }
    }

    public void OnClicked_CardSelected(int index)
    {
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
        var wondercards = transform.Find("Content/WonderCards");
        var imageSelected = transform.Find("Content/WonderCards/Pos" + index + "/Card" + index + "/ImageSelectedCircle").GetComponent<Image>();

        // The tutorial limits clicks: a two-pick step ignores slot 2, and a one-pick step accepts
        // only slot 0.
        if (Duel_Game.runMode == RunMode.Tutorial)
        {
            if (maxNum==2 && index == 2)
            {
                return;
            }
            else if (maxNum == 1 && index != 0)
            {
                return;
            }

        }

        // Example: with cards A and B chosen, clicking C shows the limit message and returns
        // without card info, while clicking A deselects it and leaves only B in the list.
        if (maxNum == 2)
        {
            if (selectedCardIDs.Count >= maxNum)
            {
                if (imageSelected.gameObject.activeInHierarchy)
                {
                    imageSelected.gameObject.SetActive(false);
                    selectedCardIDs.Remove(wonderCardIDs[index]);
                }
                else
                {
                    CommonFunc.ShowMessage(string.Format("最多选取{0}张", maxNum), 0.0f, null);
                }
                return;
            }
            else
            {
                // Below the limit a click toggles the card, with the visible circle deciding
                // whether its id is added or removed.
                if (imageSelected.gameObject.activeInHierarchy)
                {
                    imageSelected.gameObject.SetActive(false);
                    selectedCardIDs.Remove(wonderCardIDs[index]);
                }

                else
                {
                    imageSelected.gameObject.SetActive(true);
                    selectedCardIDs.Add(wonderCardIDs[index]);
                }
            }
            
        }
        else
        {
            // Single-select shows only the clicked circle and replaces the list with that card, so
            // clicking another card moves the pick.
            for (int i = 0; i < wondercards.childCount; ++i)
            {
                var imageS = wondercards.GetChild(i).Find("Card" + i + "/ImageSelectedCircle").GetComponent<Image>();
                if (i == index)
                {
                    imageS.gameObject.SetActive(true);
                    selectedCardIDs.Clear();
                    selectedCardIDs.Add(wonderCardIDs[index]);
                }
                else
                {
                    imageS.gameObject.SetActive(false);
                }
            }
        }
        // The info box shows the clicked card even when that click has just deselected it.
        transform.Find("Content/CardInfo").gameObject.SetActive(true);
        var textName = transform.Find("Content/CardInfo/TextName").GetComponent<Text>();
        textName.text = Duel_WonderCardHelper.GetInstance().GetWonderCardData(wonderCardIDs[index]).name;
        var textDiscrible = transform.Find("Content/CardInfo/TextDiscrible").GetComponent<Text>();
        textDiscrible.text = Duel_WonderCardHelper.GetInstance().GetWonderCardData(wonderCardIDs[index]).description;
    }

    /// <summary>
    /// Needs exactly maxNum picks: with maxNum 2 and one pick it shows "请选择2张" and sends nothing;
    /// replay ignores the click, and while disabled only the sound plays.
    /// </summary>
    public void OnClicked_Confirm()
    {
        if (Duel_Game.runMode == RunMode.Replay)
        {
            return;
        }
        if (isEnable)
        {
            if (selectedCardIDs.Count <= 0)
            {
                return;
            }
            if (selectedCardIDs.Count > maxNum)
            {
                CommonFunc.ShowMessage(string.Format("最多选择{0}张！", maxNum), 0.0f, null);
                return;
            }
            if (selectedCardIDs.Count < maxNum)
            {
                CommonFunc.ShowMessage(string.Format("请选择{0}张！", maxNum), 0.0f, null);
                return;
            }

            // The list is copied into an array for the send call.
            int[] wonderIDS = new int[selectedCardIDs.Count];
            for (int ii = 0; ii < selectedCardIDs.Count; ii++)
            {
                wonderIDS[ii] = selectedCardIDs[ii];
            }
            if (Duel_Game.runMode == RunMode.Tutorial)
            {
                Duel_Guide.Instance().OnStepFinish();
            }
            else
            {
                NetManager.Instance().netSendMsg.duel.Send_SelectWonderCardComplete(wonderIDS, turn);
            }
            // From here on only the sound plays on confirm, until SetSelectedEnable(true) is
            // called.
            isEnable = false;
        }
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Each wonder number is mapped to its slot 0 to 3 in this panel, and any number outside that
    /// range ends the method without animation or handoff.
    /// </summary>
    public void SelectedWondersFinshed(int playerId, int turn, int confirmId, int[] wonderNos)
    {
        Vector3[] startpos = new Vector3[wonderNos.Length];
        Vector3[] endpos = new Vector3[wonderNos.Length];
        for (int i = 0; i < wonderNos.Length; i++)
        {
            int index = Duel_Game.Instance().GetWonderCardPositionIndex(wonderNos[i]);

            if (index<0 || index>3)
            {
                return;
            }

            var imageSelected = transform.Find("Content/WonderCards/Pos" + index + "/Card" + index + "/ImageSelectedCircle").GetComponent<Image>();
            var imageCard = transform.Find("Content/WonderCards/Pos" + index + "/Card" + index + "/ImageCard").GetComponent<Image>();

            // The card image is hidden before its position is read; hiding does not change the
            // transform's position.
            imageCard.gameObject.SetActive(false);
            imageSelected.gameObject.SetActive(false);
            startpos[i] = imageCard.transform.position;

            // Targets follow the confirming player's current wonder count: a player with one
            // wonder receives two picks in slots 1 and 2.
            if (Duel_Game.Instance().GetPlayerInfoById(confirmId).wonders.Count >= 0)
            {
                index = Duel_Game.Instance().GetPlayerInfoById(confirmId).wonders.Count + i;
                endpos[i] = Duel_Game.Instance().GetPanelPlayerInfoById(confirmId).GetWonderCardPosition(index);
            }
        }
        // The handler is set before PlayerAnim starts, since a batch with no card to fly finishes
        // at once.
        Duel_AnimaWonderCard.Instance().eventAnimFinish = () =>
        {
            // The lambda captures playerId, turn, confirmId and wonderNos for use after the
            // animation.
            Duel_Game.Instance().PlayAnimSelectedWondersFishedUpdateInfo(playerId, turn, confirmId, wonderNos);
        };
        Duel_AnimaWonderCard.Instance().PlayerAnim(wonderNos, startpos, endpos);
    }


}
