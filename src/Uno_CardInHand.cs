/*
 * Lets the local player drag a hand card and cast it by releasing it high enough on screen. A drag
 * is accepted only if every check at its start passes. Releasing above the drop line casts the
 * card according to the run mode, either locally or by sending a cast request. Releasing below the
 * line returns the card to its stored origin position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Uno_CardInHand : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	private Image img;
	private int cardID = -1;
	private Vector3 originPos;
	private float fDropY = 250f;

	private bool bCoundDrag = false;

	void Awake()
	{
		// The drop line is 250 in a 750-high reference layout, scaled to the real screen; on a
		// 1080-high screen it becomes 360 pixels.
		fDropY = fDropY / 750 * Screen.height;
		img = this.gameObject.GetComponent<Image>();
	}

	public void Init(int nCardID, Sprite sprImg)
	{
		this.cardID = nCardID;
		img.sprite = sprImg;
	}

	public int GetCardID()
	{
		return this.cardID;
	}

	public void SetOriginPos(Vector3 v)
	{
		originPos = v;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		// This is evaluated once per drag, and OnDrag and OnEndDrag do nothing if it was false, so
		// a card refused at the start cannot be moved at all.
		bCoundDrag = (Uno_GameController.runMode == RunMode.Online || Uno_GameController.runMode == RunMode.Local || Uno_GameController.runMode == RunMode.Tutorial)
		             && Uno_GameController.Instance().IsLocalPlayerTurn()
		             && Uno_GameController.Instance().gameData.CouldCastCard(cardID)
		             && Uno_GameController.Instance().IsDrawCard(this.transform)
		             && Uno_GameController.Instance().IsLocalAnimCardNull()
		             && Uno_GameController.Instance().CheckTutorialUnoStep();
		if (!bCoundDrag)
			return;

		this.transform.position = eventData.position;
	}

	public void OnDrag(PointerEventData eventData)
	{
		if(!bCoundDrag)
			return;

		this.transform.position = eventData.position;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if(!bCoundDrag)
			return;

		if (eventData.position.y > fDropY)
		{
			if(Uno_GameController.runMode == RunMode.Local)
			{
				Uno_GameController.Instance().CastFromLocalPlayer(this.transform, this.cardID);
			}
			else if(Uno_GameController.runMode == RunMode.Tutorial)
			{
				Uno_GameController.Instance().EndGuideTurn();
				Uno_GameController.Instance().CastFromLocalPlayer(this.transform, this.cardID);
			}
			else if (Uno_GameController.runMode == RunMode.Online)
			{
				// Online, the card is only marked as the local animating card and a request is
				// sent; it is not cast here.
				Uno_GameController.Instance().SetLocalAnimCard(this);
				Uno_GameController.Instance().HideActBtns();
				NetManager.Instance().netSendMsg.uno.Send_ReqCast(cardID);
			}
		}
		else
		{
			this.transform.localPosition = originPos;
		}
	}

	public void ChangePos(bool bUp)
	{
		float yPos = 0f;
		if (bUp)
		{
			yPos = 30f;
		}
		// Raising to 30 or lowering to 0 also updates the origin, so a cancelled drag returns the
		// card to its raised or lowered spot.
		this.transform.localPosition = new Vector3(this.transform.localPosition.x, yPos, this.transform.localPosition.z);
		SetOriginPos(this.transform.localPosition);
	}

	public void ResetPos()
	{
		this.transform.localPosition = new Vector3(this.transform.localPosition.x, 0f, 0f);
	}
}
