/*
 * Dialog showing copies of searched cards in a horizontal scroll row, with one card focused by
 * scaling it 1.2 times. ShowCard fills the row and stores the order, build and cancel callbacks.
 * DragEnd snaps the scroll to the nearest card and moves the focus. The buttons pass the focused
 * index to a callback, and CloseView then destroys the copies and resets state for the next
 * ShowCard.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Gizmos_SearchCardsControl : MonoBehaviour
{
    private System.Action<int> orderAction;
	private System.Action<int> buildAction;
	private System.Action cancelAction;

    private Gizmos_GameControl theMaster;

    public ScrollRect scrollRect;
    public Transform parentView;

    private Gizmos_PlayerBean playerBean;

    private List<GameObject> theCards;

    private int cardIndex = 0;

    public Button Btn_Order;
    public Button Btn_Build;

    /// <summary>
    /// cards needs at least one entry, because theCards[0] is focused at the end. Copies are made
    /// with their EventTrigger disabled. Buildability here uses the flags (true, false).
    /// </summary>
    public void ShowCard(Gizmos_GameControl master, List<GameObject> cards,System.Action<int> order , System.Action<int> build, System.Action cancel)
    {
        this.theMaster = master;
		this.playerBean = master.playerControls[master.meSeat].playerBean;

		this.orderAction = order;
        this.buildAction = build;
        this.cancelAction = cancel;

        theCards = new List<GameObject>();

        foreach (var item in cards)
        {
            var card = master.CreateACard(item.GetComponent<Gizmos_CardControl>().cardBean);

            card.GetComponent<UnityEngine.EventSystems.EventTrigger>().enabled = false;

            card.transform.SetParent(parentView, false);

            theCards.Add(card);
        }

		this.HighlightBuildCards ();

        // Order depends only on enableOrderNum, and Build only on whether the focused card can be
        // built.
        Btn_Order.interactable = playerBean.enableOrderNum > 0;

        GameObject card01 = theCards[0];
        card01.transform.localScale *= 1.2f;
				
        Btn_Build.interactable = Gizmos_Tool.ComputePlayerCanBuildCard(playerBean, card01.GetComponent<Gizmos_CardControl>().cardBean,true,false);
    }

	private void HighlightBuildCards(){
		foreach(var item in theCards){
			var cardBean = item.GetComponent<Gizmos_CardControl>().cardBean;

			if(Gizmos_Tool.ComputePlayerCanBuildCard(playerBean, cardBean,true,false )){
				item.GetComponent<Gizmos_CardControl>().bg_hightlight.SetActive(true);
			}
		}
	}

    public void DragEnd()
    {
        float normalX = scrollRect.horizontalNormalizedPosition;

        // Step between card positions in normalized scroll units: childCount - 1 gaps, e.g. 5
        // cards give 0.25 per card. With one card the divisor is held at 1.
        float normalOne = 1.0f / Mathf.Max(1, parentView.childCount +2- 3);

        // Rounds to the nearest card. With 5 cards (step 0.25), a position of 0.6 gives 2.9,
        // truncated to 2, and the scroll snaps to 0.5.
        int tempIndex = (int)(normalX / normalOne + 0.5f);

        if (tempIndex < 0)
        {
            tempIndex = 0;
        }

        if (tempIndex > theCards.Count - 1)
        {
            tempIndex = theCards.Count - 1;
        }

        normalX = tempIndex * normalOne;

        scrollRect.horizontalNormalizedPosition = normalX;

        // The old focus shrinks before the new one grows, so only one card stays enlarged. When
        // the index is unchanged, the two steps cancel out.
        GameObject card01 = theCards[cardIndex];
        card01.transform.localScale /= 1.2f;

        cardIndex = tempIndex;

        GameObject card02 = theCards[tempIndex];
        card02.transform.localScale *= 1.2f;

        Btn_Build.interactable = Gizmos_Tool.ComputePlayerCanBuildCard(playerBean, card02.GetComponent<Gizmos_CardControl>().cardBean,true,false);
    }

    public void Btn_Order_Click()
    {
        theMaster.audioPlayer.playSound(theMaster.sound_btn);

		// In the tutorial, ordering also hides the current guide step.
		if (AlvaraBaseGameControl.mode == RunMode.Tutorial) {
			theMaster.HideGuideStep ();
		}

        if (this.orderAction != null)
        {
            orderAction(cardIndex);
        }
        
        CloseView();
    }

    public void Btn_Build_Click()
    {
        theMaster.audioPlayer.playSound(theMaster.sound_buildBtn);

        if (buildAction != null)
        {
            buildAction(cardIndex);
        }
        
        CloseView();
    }

    public void Btn_Close_Click()
    {
        theMaster.audioPlayer.playSound(theMaster.sound_btn);

		// In the tutorial the dialog can't be dismissed: the sound plays, but neither the cancel
		// callback nor CloseView runs.
		if (AlvaraBaseGameControl.mode == RunMode.Tutorial) {
			return;
		}

        if (this.cancelAction != null)
        {
            cancelAction();
        }

        CloseView();
    }

    public void CloseView()
    {
        this.gameObject.SetActive(false);
        

        int childCount = parentView.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            // Unity's Destroy takes effect at the end of the frame, so children keep their places
            // during the loop and GetChild(i) with the count read beforehand reaches each one.
            GameObject.Destroy(parentView.GetChild(i).gameObject);
        }

        scrollRect.horizontalNormalizedPosition = 0f;

        buildAction = null;
        orderAction = null;
        cancelAction = null;

        Btn_Build.interactable = false;
        Btn_Order.interactable = false;

        // The next ShowCard enlarges theCards[0], so the focus must start at 0 again.
        cardIndex = 0;
    }

}
