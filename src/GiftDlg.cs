/*
 * Runs a room-member popup: opening it records the member's user id and requests the gift list,
 * and Refresh fills the name, kick-cost tip and gift price slots from the shared userData lists.
 * Button handlers look the member up again on each use and send view, kick, add-friend or gift
 * requests through WebSendMessage. OnClick_SendGift stores the pressed slot in btn_click_index,
 * and every Start*SendGiftAnim method later starts its flying-gift animation from that slot's
 * button. The target is found differently per scene: room seats, Manila panels, the Duel players,
 * or a position or transform passed in.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

	//礼物界面类
public class GiftDlg : MonoBehaviour,IPointerDownHandler{

	//礼物物品图标
	[SerializeField]
    private Sprite sprIconDiamond;
	[SerializeField]
    private Sprite sprIconGold;

	//房间成员下标
	private int memberdata_index => NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(memberdata_userid);

	//房间成员用户ID
	private int memberdata_userid;

	//按钮下标
	public int btn_click_index;

	//最后点击时间
	private float lastClickTime;

    //点击事件
    public void OnPointerDown(PointerEventData eventData)
    {
        this.gameObject.SetActive(false);
    }
	
		//显示界面
	public void ShowDialogGift(int userid){
        // Refresh is not called here, so the slots keep their last contents until it runs.
        this.gameObject.SetActive(true);

        // The member's user id is stored; its list position is looked up from it on each use, and
        // every handler does nothing if it no longer fits.
        memberdata_userid = userid;

        WebSendMessage.Instance().SendGetGiftListService();
	}

	//查看该玩家信息
	public void OnClick_Name(){
		//时间间隔控制
		if(Time.realtimeSinceStartup - lastClickTime < 2.5f){
			CommonFunc.ShowMessage("查看玩家的速度过快，请稍后再点");
			return;
		}
		
		//获取成员信息列表
		List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
		// Bounds check shared by all handlers: an index at or past Count, or negative, means the
		// member is gone and nothing happens.
		if(roomMemberDataList.Count <= memberdata_index || memberdata_index < 0)
		{
			return;
		}

		RoomMemberData roomMemberData = roomMemberDataList[memberdata_index];
		int userId_temp = roomMemberData.userid;

        // The timestamp is set only after a valid member is found, so rejected lookups do not
        // start the cooldown.
        lastClickTime = Time.realtimeSinceStartup;

        //隐藏该界面
        this.gameObject.SetActive(false);

        //显示其他玩家界面
        CommonFunc.ShowOtherPlayerDlg(HallPageEnum.main);

        //发送消息 - 获取其他玩家的信息
        WebSendMessage.Instance().SendQueryUserInfoService(userId_temp);
	}

	//踢出玩家
	public void OnClick_Kick(){

		//游戏中，不能踢人
		if(CommonFunc.IsInGameScene()){
			CommonFunc.ShowMessage("游戏中，不能执行此操作");
			return;
		}
		
		//获取成员信息列表
		List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
		if(roomMemberDataList.Count <= memberdata_index || memberdata_index < 0)
		{
			return;
		}

		//发送踢人请求
        WebSendMessage.Instance().SendKickUserService(roomMemberDataList[memberdata_index].userid);

        //关闭界面
        this.gameObject.SetActive(false);
	}

	//添加好友
	public void OnClick_AddFriend(){

		//获取成员信息列表
		List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
		if(roomMemberDataList.Count <= memberdata_index || memberdata_index < 0)
		{
			return;
		}

		//玩家自己无法添加好友
		if(roomMemberDataList[memberdata_index].userid == NetManager.Instance().userData.userid){
			return;
		}

		//发送添加好友请求
		string userId = roomMemberDataList[memberdata_index].userid.ToString();
        WebSendMessage.Instance().SendAddFriendForGameServiceRequest(userId);
	}

	//发送礼物
	public void OnClick_SendGift(int index){

		// Stored even when the checks below fail, so a later animation uses this slot regardless.
		btn_click_index = index;

		//获取成员信息列表
		List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
		
		//获取礼物信息列表
		List<GiftItemData> giftItemDataList = NetManager.Instance().userData.giftItemDataList;


		//判断是否有效
		if(roomMemberDataList.Count <= memberdata_index || memberdata_index < 0 ||
			giftItemDataList.Count <= index)
		{
			return;
		}
		
		//获取
		RoomMemberData roomMemberData = roomMemberDataList[memberdata_index];
		GiftItemData giftItemData = giftItemDataList[index];
		
		//请求发送礼物
        WebSendMessage.Instance().SendSendGiftService(giftItemData.id, roomMemberData.userid);
	}

	//刷新界面
	public void Refresh(){

		//获取成员信息列表
		List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
		// Returns without touching any UI when the member is not found, leaving previous contents
		// visible.
		if(roomMemberDataList.Count <= memberdata_index || memberdata_index < 0){
			return;
		}
		
		RoomMemberData roomMemberData = roomMemberDataList[memberdata_index];

		//昵称
		Text TextName = transform.Find("BoomGiftInfo/ImageTop/ButtonName/TextName").GetComponent<Text>();
		TextName.text = roomMemberData.nickName;
		
		//提示文字
		Text TextTip = transform.Find("BoomGiftInfo/ImageTop/TextTip").GetComponent<Text>();
		// The tip shows the kick cost from systemConfigData, not from the member.
		TextTip.text = string.Format("每次踢人需消耗  {0}", NetManager.Instance().systemConfigData.kickUserCost);

		//获取礼物信息列表，根据不同的数据调整界面显示
		List<GiftItemData> giftItemDataList = NetManager.Instance().userData.giftItemDataList;
		Transform GiftInfos = transform.Find("BoomGiftInfo/ImageGiftInfos");
		// Slots and gifts are matched by position; with 6 slots and 4 gifts, slots 0 to 3 are
		// filled and the loop stops.
		for(int i=0;i<GiftInfos.childCount;i++){
			
			if(i >= giftItemDataList.Count){
				break;
			}
			
			//获取礼物对象
			Transform GiftItemInfo = GiftInfos.GetChild(i);
 
			GiftItemInfo.gameObject.SetActive(true);
			
			Text TextPrice = GiftItemInfo.Find("TextPrice").GetComponent<Text>();
			Image ImagePriceIcon = GiftItemInfo.Find("ImagePriceIcon").GetComponent<Image>();
			
			// A gift with no positive diamond price is shown in gold: diamond 0, gold 500 shows
			// "500" with the gold icon; any positive diamond price wins over gold.
			if(giftItemDataList[i].diamond <= 0){
				TextPrice.text = string.Format("{0}",giftItemDataList[i].gold.ToString());
				ImagePriceIcon.sprite = sprIconGold;
			}else{
				TextPrice.text = string.Format("{0}",giftItemDataList[i].diamond.ToString());
				ImagePriceIcon.sprite = sprIconDiamond;
			}
		}

		//如果 实际展示的礼物小于礼物物品数量 将多出的隐藏掉
		for(int i=giftItemDataList.Count;i<GiftInfos.childCount;i++){
			Transform GiftItemInfo = GiftInfos.GetChild(i);
			GiftItemInfo.gameObject.SetActive(false);
		}

	}

	//开始 大厅 发送礼物的动画
    public void StartHallSendGiftAnim(ReceiveGiftData receiveGiftData)
	{
        Transform playerInfoRoot = GameObject.Find("Canvas/Room/PlayerInfoRoot").transform;
        if (playerInfoRoot != null)
	    {
            Transform sendgiftTransform = null;
            Transform receiveTransform = null;
            if (playerInfoRoot == null || receiveGiftData == null)
            {
                return;
            }

            //显示礼物动画
            for (int i = 0; i < playerInfoRoot.childCount; i++)
            {
                Transform childTransform = playerInfoRoot.GetChild(i);
                RoomMemberItem roomMemberItem = childTransform.GetComponent<RoomMemberItem>();
                if (roomMemberItem != null)
                {
                    if (roomMemberItem.IsMySelf(receiveGiftData.targetuserid))
                    {
                        receiveTransform = childTransform;
                        break;
                    }
                }
            }

            sendgiftTransform = this.transform.Find("BoomGiftInfo/ImageGiftInfos/Gift" + btn_click_index + "/Button" + btn_click_index).transform;
            // The animation plays only when both the start button and the receiving seat were
            // found.
            if (sendgiftTransform != null && receiveTransform != null)
            {
                GiftAnimUtil.Instance().PlaySendGiftAnim(sendgiftTransform.position, receiveTransform.position, receiveGiftData.giftid);
            }
        }
	}

    //开始 曼儿里拉 发送礼物的动画
    public void StartManilaSendGiftAnim(ReceiveGiftData receiveGiftData)
    {
        Transform transform = GameObject.Find("Canvas/PlayerInfo").transform;
        if (transform != null)
        {
            Transform sendgiftTransform = null;
            Transform receiveTransform = null;
            if (transform == null || receiveGiftData == null)
            {
                return;
            }

            //显示礼物动画
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform childTransform = transform.GetChild(i);
                // Here the receiver is the Manila player panel whose player info exists and
                // carries the target user id.
                Manila.PanelPlayer roomMemberItem = childTransform.GetComponent<Manila.PanelPlayer>();
                if (roomMemberItem.GetPlayerInfoData()!=null
                    && roomMemberItem.GetPlayerInfoData().userid== receiveGiftData.targetuserid)
                {
                    receiveTransform = childTransform;
                    break;
                }
            }

            sendgiftTransform = this.transform.Find("BoomGiftInfo/ImageGiftInfos/Gift" + btn_click_index + "/Button" + btn_click_index).transform;
            if (sendgiftTransform != null && receiveTransform != null)
            {
                GiftAnimUtil.Instance().PlaySendGiftAnim(sendgiftTransform.position, receiveTransform.position, receiveGiftData.giftid);
            }
        }
    }

    //开始 石头剪刀布 发送礼物的动画
    public void StartStonesSendGiftAnim(Vector3 aimPosition,int giftId)
    {
        Transform sendgiftTransform = null;

        sendgiftTransform = this.transform.Find("BoomGiftInfo/ImageGiftInfos/Gift" + btn_click_index + "/Button" + btn_click_index).transform;
        if (sendgiftTransform != null )
        {
            GiftAnimUtil.Instance().PlaySendGiftAnim(sendgiftTransform.position, aimPosition, giftId);
        }
    }

    //开始 砖块 发送礼物的动画
    public void StartBricksSendGiftAnim(Vector3 aimPosition, int giftId)
    {
        Transform sendgiftTransform = null;

        sendgiftTransform = this.transform.Find("BoomGiftInfo/ImageGiftInfos/Gift" + btn_click_index + "/Button" + btn_click_index).transform;
        if (sendgiftTransform != null)
        {
            GiftAnimUtil.Instance().PlaySendGiftAnim(sendgiftTransform.position, aimPosition, giftId);
        }
    }

    //开始 打猎卡坦 发送礼物的动画
    public void StartCatanSendGiftAnim(Vector3 aimPosition, int giftId)
    {
        Transform sendgiftTransform = null;

        sendgiftTransform = this.transform.Find("BoomGiftInfo/ImageGiftInfos/Gift" + btn_click_index + "/Button" + btn_click_index).transform;
        if (sendgiftTransform != null)
        {
            GiftAnimUtil.Instance().PlaySendGiftAnim(sendgiftTransform.position, aimPosition, giftId);
        }
    }

    //开始 小熊公园 发送礼物的动画
    public void StartBearsParkSendGiftAnim(Vector3 aimPosition, int giftId)
    {
        Transform sendgiftTransform = null;

        sendgiftTransform = this.transform.Find("BoomGiftInfo/ImageGiftInfos/Gift" + btn_click_index + "/Button" + btn_click_index).transform;
        if (sendgiftTransform != null)
        {
            GiftAnimUtil.Instance().PlaySendGiftAnim(sendgiftTransform.position, aimPosition, giftId);
        }
    }

    //开始 圣托里尼 发送礼物的动画
    public void StartSantoriniSendGiftAnim(Vector3 aimPosition, int giftId)
    {
        Transform sendgiftTransform = null;

        sendgiftTransform = this.transform.Find("BoomGiftInfo/ImageGiftInfos/Gift" + btn_click_index + "/Button" + btn_click_index).transform;
        if (sendgiftTransform != null)
        {
            GiftAnimUtil.Instance().PlaySendGiftAnim(sendgiftTransform.position, aimPosition, giftId);
        }
    }

    //开始 对决 发送礼物的动画
    public void StartDuelSendGiftAnim(ReceiveGiftData receiveGiftData)
    {
        Transform sendgiftTransform = null;
        Transform receiveTransform = null;

        // The target is matched against the Duel self and opponent player ids; if neither matches,
        // receiveTransform stays null and no animation plays.
        if (Duel_Game.Instance().GetSelfPlayerInfo().playerId == receiveGiftData.targetuserid)
        {
            receiveTransform = Duel_Game.Instance().transformSelf;
        }
        else if(Duel_Game.Instance().GetOppoPlayerInfo().playerId == receiveGiftData.targetuserid)
        {
            receiveTransform = Duel_Game.Instance().transformOppo;
        }

        sendgiftTransform = this.transform.Find("BoomGiftInfo/ImageGiftInfos/Gift" + btn_click_index + "/Button" + btn_click_index).transform;
        if (sendgiftTransform != null && receiveTransform != null)
        {
            GiftAnimUtil.Instance().PlaySendGiftAnim(sendgiftTransform.position, receiveTransform.position, receiveGiftData.giftid);
        }
    }

    //开始 艺术 发送礼物的动画
    public void StartArtSendGiftAnim(Transform endTransform,int giftId)
    {
        Transform sendgiftTransform = null;

        sendgiftTransform = this.transform.Find("BoomGiftInfo/ImageGiftInfos/Gift" + btn_click_index + "/Button" + btn_click_index).transform;
        if (sendgiftTransform != null && endTransform != null)
        {
            GiftAnimUtil.Instance().PlaySendGiftAnim(sendgiftTransform.position, endTransform.position, giftId);
        }
    }

    //终止发礼物
    public void StopSendAinm()
	{
		// Stops any running gift animation before hiding, so closing the dialog also ends it.
		GiftAnimUtil.Instance().StopSendGiftAnim();
        this.gameObject.SetActive(false);
	}
}
