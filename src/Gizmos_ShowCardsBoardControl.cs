/*
 * Board listing one seat's reserved cards (wantCards) as copies in a scroll row. For other seats
 * it only displays them. For the local seat it also focuses a card, snaps on drag, and offers a
 * build button, with highlights only on the local player's turn. Building passes the focused index
 * to the callback from ShowCard, unless balls must be pulled first, and then closes the board.
 */
using LitJson;
using UnityEngine.UI;
using UnityEngine;

public class Gizmos_ShowCardsBoardControl : MonoBehaviour
{
    private System.Action<int> buildAction;

    private Gizmos_GameControl theMaster;

    public ScrollRect scrollRect;
    public Transform parentView;


    private Gizmos_PlayerBean playerBean;

    private bool isMine;

    private int cardIndex = 0;

    public Button Btn_Build;

    public void ShowCard(Gizmos_GameControl master, int seatNum, System.Action<int> build)
    {
        this.theMaster = master;
        // Copies are added in list order, so child i of parentView shows wantCards[i]. Every later
        // lookup by cardIndex relies on this.
        this.playerBean = master.playerControls[seatNum].playerBean;
        this.isMine = seatNum == master.meSeat;

        this.buildAction = build;

        foreach (var item in playerBean.wantCards)
        {
            var card = theMaster.CreateACard(item);

            card.GetComponent<UnityEngine.EventSystems.EventTrigger>().enabled = false;

            card.transform.SetParent(parentView, false);
        }

        if (isMine)
        {
			// Highlights appear only on the local player's turn, though the build button below is
			// evaluated on any turn.
			if (theMaster.turnSeat == master.meSeat) {
				this.HighlightBuildCards ();
			}

            if (parentView.childCount > 0)
            {
                parentView.GetChild(cardIndex).transform.localScale *= 1.2f;

                Btn_Build.gameObject.SetActive(true);

                // The button is evaluated when a normal build remains, or when only a free level-1
                // build remains and the card is level 1.
                if (playerBean.enableBuildCardNum > 0 || (playerBean.enableFreeBuildCard1Num > 0 && playerBean.wantCards[cardIndex].level == 1))
                {
                    Gizmos_CardBean cardBean = playerBean.wantCards[cardIndex];

                    // The flags here are (false, false), whereas the search dialog tests with
                    // (true, false).
                    Btn_Build.interactable = Gizmos_Tool.ComputePlayerCanBuildCard(playerBean, cardBean,false,false);
                }
            }
        }
    }

	/// <summary>
	/// A card is highlighted when a normal build remains, or when only a free build remains and the
	/// card is level 1, and Gizmos_Tool also confirms the player can build it.
	/// </summary>
	private void HighlightBuildCards(){
		for (int i = 0; i < playerBean.wantCards.Count; i++) {
			var cardBean = playerBean.wantCards[i];

			bool canHight = false;

			if (playerBean.enableBuildCardNum > 0) {
				canHight = true;
			} else {
				if (playerBean.enableFreeBuildCard1Num > 0) {
					if (cardBean.level == 1) {
						canHight = true;
					}
				}
			}

			if (canHight && Gizmos_Tool.ComputePlayerCanBuildCard (playerBean, cardBean, false, false)) {
				parentView.GetChild (i).GetComponent<Gizmos_CardControl> ().bg_hightlight.SetActive (true);
			}
		}
	}

    public void DragEnd()
    {
        // Boards of other seats don't react to dragging.
        if (isMine)
        {
            float normalX = scrollRect.horizontalNormalizedPosition;
            // Same snapping step as the search dialog: childCount - 1 gaps between cards, held at 1
            // with one card.
            float normalOne = 1.0f / Mathf.Max(1, parentView.childCount +2- 3);

            int tempIndex = (int)(normalX / normalOne + 0.5f);

            if (tempIndex < 0)
            {
                tempIndex = 0;
            }

            // With no reserved cards there is nothing to snap to.
            if (playerBean.wantCards.Count == 0)
            {
                return;
            }

            if (tempIndex > playerBean.wantCards.Count - 1) 
            {
                tempIndex = playerBean.wantCards.Count - 1;
            }

            normalX = tempIndex * normalOne;

            scrollRect.horizontalNormalizedPosition = normalX;

            if (parentView.childCount > 0)
            {
                parentView.GetChild(cardIndex).transform.localScale /= 1.2f;
            }

            cardIndex = tempIndex;
            if (parentView.childCount > 0)
            {
                parentView.GetChild(cardIndex).transform.localScale *= 1.2f;
            }

            // Uses the same eligibility rule as HighlightBuildCards, applied to the newly focused
            // card.
            Gizmos_CardBean cardBean = playerBean.wantCards[tempIndex];

			bool canHightBuild = false;

			if (playerBean.enableBuildCardNum > 0) {
				canHightBuild = true;
			} else {
				if (playerBean.enableFreeBuildCard1Num > 0) {
					if (cardBean.level == 1) {
						canHightBuild = true;
					}
				}
			}

            // When neither build applies the button is disabled.
            if (canHightBuild)
            {
                Btn_Build.interactable = Gizmos_Tool.ComputePlayerCanBuildCard(playerBean, cardBean, false, false);
            }
            else
            {
                Btn_Build.interactable = false;
            }
        }
    }

    public void Btn_Build_Click()
    {
        theMaster.audioPlayer.playSound(theMaster.sound_buildBtn);

	    // While balls must be pulled, building shows a toast and leaves the board open with the
	    // callback uncalled.
	    if (theMaster.isNeedPullBall) {
		    theMaster.ShowToast ("请先退球");
		    return;
	    }

        if (buildAction != null)
        {
            buildAction(cardIndex);
        }

        // Closing goes through Btn_Close_Click, so the button sound plays after the build sound.
        Btn_Close_Click();
    }

    public void Btn_Close_Click()
    {
        theMaster.audioPlayer.playSound(theMaster.sound_btn);
        CloseView();
    }

    public void CloseView()
    {
        this.gameObject.SetActive(false);

        int childCount = parentView.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            GameObject.Destroy(parentView.GetChild(i).gameObject);
        }

        scrollRect.horizontalNormalizedPosition = 0f;

        cardIndex = 0;
        buildAction = null;

        // Hidden again, so a board opened for another seat, which never shows the button, starts
        // without it.
        Btn_Build.gameObject.SetActive(false);
        Btn_Build.interactable = false;

    }

}
