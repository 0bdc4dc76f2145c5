/*
 * Panel for choosing one of several development cards. It lists the given ids, preselects the
 * first positive one, lets a click change the choice, and sends the chosen id with an action type
 * of 2 for a wonder action or 1 otherwise. In tutorial mode it advances the guide instead, and in
 * replay mode it sends nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class Duel_PanelBuildDevelopCard : MonoBehaviour
{
    [SerializeField]
    private Text textDescription;

    private int[] cardIds;
    private int cardid = -1;
    private bool isWonderAction;

    public void ShowDevelopCard(int[] cardids, bool flag)
    {
        // An empty or null list clears the selection and leaves the panel hidden.
        if (cardids == null || cardids.Length <= 0)
        {
            cardid = -1;
            return;
        }
        cardIds = cardids;
        isWonderAction = flag;
        this.gameObject.SetActive(true);
        Refresh_Panel();
        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(true);
    }

    public void Dismiss()
    {
        this.gameObject.SetActive(false);
    }

    private void Refresh_Panel()
    {
        Image imageShow = transform.Find("Content/Image").GetComponent<Image>();
        Transform selectObjs = transform.Find("Content/RightDevelop").transform;
        RectTransform selectObjsRectTransform = selectObjs.GetComponent<RectTransform>();
        if (isWonderAction)
        {
            // Wonder actions shift the selection column further left, by -100 instead of -50.
            selectObjsRectTransform.anchoredPosition = new Vector2(-100, 0);
        }
        else
        {
            selectObjsRectTransform.anchoredPosition = new Vector2(-50, 0);
        }

        // Slots are filled only when the id count equals the child count of the selection column.
        // Otherwise the panel shows unchanged content.
        if (cardIds.Length == selectObjs.childCount)
        {
            for (int i = 0; i < cardIds.Length; i++)
            {
                Image image = selectObjs.GetChild(i).Find("Image" + i).GetComponent<Image>();
                Image imageCircle = selectObjs.GetChild(i).Find("ImageCircle").GetComponent<Image>();
                imageCircle.gameObject.SetActive(false);
                // Ids that are zero or negative leave their slot image hidden.
                if (cardIds[i] > 0)
                {
                    image.gameObject.SetActive(true);
                    image.sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteDevelop(cardIds[i]);
                }
                else
                {
                    image.gameObject.SetActive(false);
                }
            }

            // Preselects the first positive id: its circle is shown and its large image and
            // description are filled in.
            for (int i = 0; i < cardIds.Length; i++)
            {
                if (cardIds[i] > 0)
                {
                    cardid = cardIds[i];
                    Image imageCircle = selectObjs.GetChild(i).Find("ImageCircle").GetComponent<Image>();
                    imageCircle.gameObject.SetActive(true);
                    imageShow.sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteDevelopLight(cardid);
                    textDescription.text = Duel_Create_DevelopCard.Instance().GetDevelopCardData(cardid).description;
                    break;
                }
            }
        }
    }

    public void DevelopCard_OnClick(int index)
    {
        // Only slots 0 to 4 are accepted, and in the tutorial only slot 0.
        if (index < 0 || index > 4)
            return;
        if (Duel_Game.runMode == RunMode.Tutorial)
        {
            if (index != 0)
            {
                return;
            }
        }

        Image imageShow = transform.Find("Content/Image").GetComponent<Image>();
        cardid = cardIds[index];
        imageShow.sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteDevelopLight(cardid);
        textDescription.text = Duel_Create_DevelopCard.Instance().GetDevelopCardData(cardid).description;

        Transform selectObjs = transform.Find("Content/RightDevelop").transform;
        // Shows the selection circle on the clicked slot only.
        for (int i = 0; i < selectObjs.childCount; i++)
        {
            Image imageCircle = selectObjs.GetChild(i).Find("ImageCircle").GetComponent<Image>();
            if (i == index)
            {
                imageCircle.gameObject.SetActive(true);
            }
            else
            {
                imageCircle.gameObject.SetActive(false);
            }
        }
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }

    public void BuildDevelopCard()
    {
        if (Duel_Game.runMode == RunMode.Replay)
            return;

        if (Duel_Game.runMode == RunMode.Tutorial)
        {
            // The tutorial advances the guide step without sending anything or hiding the panel.
            Duel_Guide.Instance().OnStepFinish();
        }
        else
        {
            NetManager.Instance().netSendMsg.duel.Send_SelectDevelopSignComplete(cardid, isWonderAction ? 2 : 1);
            this.gameObject.SetActive(false);
        }
    }
}
