using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dialog for one card of the shown rows: the card can be reserved or built. The card shown is a
/// copy, the original stays on the table.
/// </summary>
public class Gizmos_ChooseCardControl : MonoBehaviour
{
    private System.Action orderAction;
    private System.Action buildAction;

    private Gizmos_GameControl theMaster;

    public Transform parentView;

    public Button Btn_Order;
    public Button Btn_Build;

    public void ShowCard(Gizmos_GameControl master, Gizmos_CardBean cardBean, System.Action order, System.Action build)
    {
        this.theMaster = master;
        Gizmos_PlayerBean playerBean = master.playerControls[master.meSeat].playerBean;

        this.orderAction = order;
        this.buildAction = build;

        GameObject card = master.CreateACard(cardBean);
        // The copy only shows the card; it takes no clicks.
        card.GetComponent<UnityEngine.EventSystems.EventTrigger>().enabled = false;
        card.transform.SetParent(parentView, false);

        Btn_Order.interactable = playerBean.enableOrderNum > 0;
        Btn_Build.interactable = (playerBean.enableBuildCardNum > 0 || (playerBean.enableFreeBuildCard1Num > 0 && cardBean.level == 1))
            && Gizmos_Tool.ComputePlayerCanBuildCard(playerBean, cardBean, false, false);
    }

    public void Btn_Order_Click()
    {
        theMaster.audioPlayer.playSound(theMaster.sound_btn);

        // The tutorial's card is to be built, so reserving it is refused there.
        if (AlvaraBaseGameControl.mode == RunMode.Tutorial)
        {
            return;
        }

        if (this.orderAction != null)
        {
            orderAction();
        }

        CloseView();
    }

    public void Btn_Build_Click()
    {
        theMaster.audioPlayer.playSound(theMaster.sound_buildBtn);

        // In the tutorial building moves the guide on to the payment steps.
        if (AlvaraBaseGameControl.mode == RunMode.Tutorial)
        {
            theMaster.ShowGuideStep();
        }

        if (buildAction != null)
        {
            buildAction();
        }

        CloseView();
    }

    public void Btn_Close_Click()
    {
        theMaster.audioPlayer.playSound(theMaster.sound_btn);

        if (AlvaraBaseGameControl.mode == RunMode.Tutorial)
        {
            return;
        }

        CloseView();
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so children are counted once before the loop.
    /// </summary>
    public void CloseView()
    {
        this.gameObject.SetActive(false);

        int childCount = parentView.childCount;
        for (int i = 0; i < childCount; i++)
        {
            GameObject.Destroy(parentView.GetChild(i).gameObject);
        }

        buildAction = null;
        orderAction = null;

        Btn_Build.interactable = false;
        Btn_Order.interactable = false;
    }
}
