using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A LoveLetter card. In the local hand it can be dragged: dropped on a seat (LLPlayer sets
/// LLGame.toPlayer through its trigger) it is played at that player, and a card that takes no
/// target is played by dragging it off the hand. A Guard asks for the guessed card first.
/// Anything else puts the card back at cardBeginPosition.
/// </summary>
public class LLCard : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public int cardCode;

    [HideInInspector]
    public Vector3 cardBeginPosition;

    //拖出手牌区多远算打出
    public float playOutDistance = 150f;

    private bool isDragging;

    bool CanDrag()
    {
        LLGame llGame = LLGame.GetLLGameScript();
        return llGame != null && transform.parent == llGame.handCardRoot && LLData.Instance().isOpenInteraction;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDragging = CanDrag();
        if (!isDragging)
        {
            return;
        }
        LLGame llGame = LLGame.GetLLGameScript();
        llGame.toPlayer = null;
        transform.localScale = llGame.DragCardScale;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!isDragging)
        {
            return;
        }
        transform.position = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!isDragging)
        {
            return;
        }
        isDragging = false;

        LLGame llGame = LLGame.GetLLGameScript();
        GameObject toPlayer = llGame.toPlayer;
        llGame.toPlayer = null;

        if (NeedTarget())
        {
            if (toPlayer == null)
            {
                PutBack();
                return;
            }
            int touserid = LLData.Instance().allPlayerData[int.Parse(toPlayer.name)].userid;
            toPlayer.transform.Find("ImageSelect").gameObject.SetActive(false);

            if ((eLLCardType)cardCode == eLLCardType.Guard)
            {
                PutBack();
                LLGuardGuessPanel guessPanel = llGame.guardGuessRoot.GetComponent<LLGuardGuessPanel>();
                guessPanel.SelectCardCallBack = (guessCode) =>
                {
                    PlayOut(touserid, guessCode);
                };
                guessPanel.CancelCallBack = null;
                guessPanel.ShowGuessPanel();
                return;
            }
            PlayOut(touserid, 0);
        }
        else if (Vector3.Distance(transform.localPosition, cardBeginPosition) > playOutDistance)
        {
            PlayOut(-1, 0);
        }
        else
        {
            PutBack();
        }
    }

    //守卫、牧师、男爵、王子、国王需要指定目标
    bool NeedTarget()
    {
        switch ((eLLCardType)cardCode)
        {
            case eLLCardType.Guard:
            case eLLCardType.Priest:
            case eLLCardType.Baron:
            case eLLCardType.Prince:
            case eLLCardType.King:
                return true;
            default:
                return false;
        }
    }

    void PutBack()
    {
        transform.localPosition = cardBeginPosition;
        transform.localScale = LLGame.GetLLGameScript().HandCardScale;
    }

    /// <summary>
    /// touserid is -1 for a card without target; tocardcode is the Guard's guess, 0 otherwise.
    /// </summary>
    void PlayOut(int touserid, int tocardcode)
    {
        LLGame llGame = LLGame.GetLLGameScript();
        llGame.handCardRoot.GetComponent<LLHandCardRoot>().PlayOutCardTrans = transform;

        JsonData body = new JsonData();
        body["cardcode"] = cardCode;
        if (touserid != -1)
        {
            body["touserid"] = touserid;
        }
        if (tocardcode != 0)
        {
            body["tocardcode"] = tocardcode;
        }
        NetManager.Instance().netSendMsg.loveLetter.Send_DAPAI(body);
    }
}
