// The start's scene table: which of the game's classes each scene and prefab holds (the engine scenes
// themselves are not written; whatever else the code looks up is a blank placeholder made at the lookup).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Describes every scene, and every self-running Resources prefab, as lines of text and builds
    /// them on request. Register gives EngineHost one builder per scene and per prefab. Build and
    /// MakePrefab walk the lines, Make finds or creates each object by path, and Fill adds the
    /// named components. Wire sets fields from field=VALUE tokens by reflection, resolving object
    /// values through Target. The tables only describe; nothing exists until a builder runs.
    /// </summary>
    public static class SceneTable
    {
        // scene -> lines "PATH: Component field=PATH Component ..."; a path starting with '!' is built inactive;
        // field=PATH sets a serialized field of the component before it to the object at PATH (relative to
        // the line's object unless it starts with '/', or the Resources asset at PATH for @PATH); a field holding no object (field.member=VALUE too) gets VALUE;
        // an array or list field takes PATH,PATH... or PATH/* (the children of PATH)
        public static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>
        {
            ["Splash"] = new[] {
                "/Canvas: Canvas CanvasScaler",
                "/Canvas/Image: SplashCtrl Image AsyncImageDownload",
                "!/Canvas/Image/ReloadButton: Image Button",
                "/WebSendMessage: WebSendMessage",
                "/GVoiceController: GVoiceController",
                "/GameIconsCache: GameIconsCache",
            },
            ["Login"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController",
                "/Canvas/UIRoot: UIRootManager transMainPanel=MainPanel transReUseUI=ReUseUI transPopWindow=PopWindow prefabRegist=@Prefabs/UI/Register prefabFindPwd=@Prefabs/UI/FindPwd prefabUpdate=@Prefabs/UI/Update prefabSetup=@Prefabs/UI/SetupDlg prefabBindPhoneSetPwd=@Prefabs/UI/BindPhoneSetPwdDlg prefabCheckInOtherGameDlg=@Prefabs/UI/CheckInOtherGameDlg",
                "/Canvas/UIRoot/MainPanel: MainPanelDlg goMatchDlg=/Canvas/UIRoot/ReUseUI/Match",
                "/Canvas/UIRoot/MainPanel/BottomPanel/0: Button",
                "/Canvas/UIRoot/MainPanel/BottomPanel/1: Button",
                "/Canvas/UIRoot/MainPanel/BottomPanel/2: Button",
                "/Canvas/UIRoot/MainPanel/BottomPanel/3: Button",
                "/Canvas/UIRoot/MainPanel/BottomPanel/4: Button",
                "/Canvas/UIRoot/MainPanel/UpPanel/Encyclopedia: EncyclopediaDlg",
                "/Canvas/UIRoot/MainPanel/UpPanel/Encyclopedia/MaskEn: NotificationAnimation",
                "!/Canvas/UIRoot/MainPanel/UpPanel/Info: InfoDlg",
                "!/Canvas/UIRoot/MainPanel/UpPanel/PK: PKGameDlg txtTitle=TopRoot/playerInfo/TextTitle",
                "/Canvas/UIRoot/MainPanel/UpPanel/PK/MaskFi: NotificationAnimation",
                "/Canvas/UIRoot/MainPanel/UpPanel/PK/Loop Vertical Scroll Rect: LoopVerticalScrollRect prefabSource.prefabName=Prefabs/PKGameItem SG.InitOnStart",
                "!/Canvas/UIRoot/MainPanel/UpPanel/Gang: ",
                "/Canvas/UIRoot/MainPanel/UpPanel/Gang/Friend: FriendDlg prefabFriendList=@Prefabs/UI/FriendList prefabFriendChat=@Prefabs/UI/FriendChat",
                "!/Canvas/UIRoot/MainPanel/UpPanel/Personal: MainUI_PersonalDlg",
                // the profile's and the content's dialogs, the Encyclopedia's filters and list, the Info page's news and ads
                "/Canvas/UIRoot: UIRootManager prefabNickNameChange=@Prefabs/UI/NicknameChange prefabAvatarChange=@Prefabs/UI/ConfirmChangeAvatar prefabSetTitle=@Prefabs/UI/SetTitleDlg"
                    + " prefabGameDetailsDlg=@Prefabs/UI/GameDetailsDlg prefabSearchDlg=@Prefabs/UI/SearchDlg prefabWebViewDlg=@Prefabs/UI/WebView",
                "/Canvas/UIRoot/ReUseUI/OtherPlayer: OtherPlayerDlg verticalValues.avatar=ImageVBg/Avatar verticalValues.head=ImageVBg/Head verticalValues.tName=ImageVBg/Name verticalValues.tMeili=ImageVBg/Meili verticalValues.titleBg=ImageVBg/TitleBg verticalValues.tTitle=ImageVBg/TitleBg/Title verticalValues.imageVIP=ImageVBg/VIP",
                "/Canvas/UIRoot/ReUseUI/OtherPlayer/ImageVBg/ImageScrollView/Loop Vertical Scroll Rect: LoopVerticalScrollRect prefabSource.prefabName=Prefabs/OtherPlayerItem SG.InitOnStart",
                "/Canvas/UIRoot/ReUseUI/OtherPlayer/ImageVBg/Avatar: Image AsyncImageDownload",
                "/Canvas/UIRoot/ReUseUI/OtherPlayer/ImageVBg/Head: RectangleImage AsyncImageDownload",
                "/Canvas/UIRoot/MainPanel/UpPanel/Encyclopedia: EncyclopediaDlg m_view=ScrollRect player_drop=FilterGroup/Player time_drop=FilterGroup/Time difficulty_drop=FilterGroup/Difficulty"
                    + " emptyBg=EmptyBg transFilterGroup=FilterGroup",
                "!/Canvas/UIRoot/MainPanel/UpPanel/Encyclopedia/EmptyBg: ",
                "/Canvas/UIRoot/MainPanel/UpPanel/Encyclopedia/FilterGroup/Player: XPDropdown m_CaptionText=Label m_Options=不限,1人,2人,3人,4人,5人,6人,7人,8人,8人+ XPDropdownArrow",
                "/Canvas/UIRoot/MainPanel/UpPanel/Encyclopedia/FilterGroup/Time: Dropdown m_CaptionText=Label m_Options=不限,15分钟,30分钟,45分钟,60分钟,90分钟,120分钟,120分钟+",
                "/Canvas/UIRoot/MainPanel/UpPanel/Encyclopedia/FilterGroup/Difficulty: Dropdown m_CaptionText=Label m_Options=不限,毛线,轻策,中策,重策",
                "/Canvas/UIRoot/MainPanel/UpPanel/Encyclopedia/ScrollRect: ScrollRect m_Content=Viewport/Content LoopListView2",
                "!/Canvas/UIRoot/MainPanel/UpPanel/Encyclopedia/ScrollRect/Viewport/Content/ItemPrefab0: ListItem0 mRoot=Root mText=Root/Text mArrow=Root/Arrow mWaitingIcon=Root/Waiting LoopListViewItem2",
                "!/Canvas/UIRoot/MainPanel/UpPanel/Encyclopedia/ScrollRect/Viewport/Content/ItemPrefab1: ListItem11 mRootButton=Button mText=Text mWaitingIcon=Waiting LoopListViewItem2",
                "!/Canvas/UIRoot/MainPanel/UpPanel/Encyclopedia/ScrollRect/Viewport/Content/GameItem: GameItem m_buttonUI=Button imgIcon=Icon txtName=Name txtDetail=Detail AsyncImageDownload LoopListViewItem2",
                "/Canvas/UIRoot/MainPanel/UpPanel/Info: InfoDlg m_view=ScrollRect emptyBg=EmptyBg",
                "!/Canvas/UIRoot/MainPanel/UpPanel/Info/EmptyBg: ",
                "/Canvas/UIRoot/MainPanel/UpPanel/Info/ScrollRect: ScrollRect m_Content=Viewport/Content LoopListView2",
                "!/Canvas/UIRoot/MainPanel/UpPanel/Info/ScrollRect/Viewport/Content/ItemPrefab0: ListItem0 mRoot=Root mText=Root/Text mArrow=Root/Arrow mWaitingIcon=Root/Waiting LoopListViewItem2",
                "!/Canvas/UIRoot/MainPanel/UpPanel/Info/ScrollRect/Viewport/Content/ItemPrefab1: ListItem11 mRootButton=Button mText=Text mWaitingIcon=Waiting LoopListViewItem2",
                "!/Canvas/UIRoot/MainPanel/UpPanel/Info/ScrollRect/Viewport/Content/ListItemUI: InfoItemUI m_buttonUI=Button AsyncImageDownload LoopListViewItem2",
                "/Canvas/UIRoot/MainPanel/UpPanel/Info/ScrollRect/Viewport/Content/ListItemUI/TextName: Text",
                "/Canvas/UIRoot/MainPanel/UpPanel/Info/ScrollRect/Viewport/Content/ListItemUI/Detail/Time: Text",
                "/Canvas/UIRoot/MainPanel/UpPanel/Info/ScrollRect/Viewport/Content/ListItemUI/Detail/Owener: Text",
                "!/Canvas/UIRoot/MainPanel/UpPanel/Info/ScrollRect/Viewport/Content/Ads: AdsScrollView LoopListViewItem2",
                // the ad carousel holds five items (its sort reads the third as the centre)
                "/Canvas/UIRoot/MainPanel/UpPanel/Info/ScrollRect/Viewport/Content/Ads/Item0: RectangleImage AsyncImageDownload MyUGUIEnhanceItem UDragEnhanceView",
                "/Canvas/UIRoot/MainPanel/UpPanel/Info/ScrollRect/Viewport/Content/Ads/Item1: RectangleImage AsyncImageDownload MyUGUIEnhanceItem UDragEnhanceView",
                "/Canvas/UIRoot/MainPanel/UpPanel/Info/ScrollRect/Viewport/Content/Ads/Item2: RectangleImage AsyncImageDownload MyUGUIEnhanceItem UDragEnhanceView",
                "/Canvas/UIRoot/MainPanel/UpPanel/Info/ScrollRect/Viewport/Content/Ads/Item3: RectangleImage AsyncImageDownload MyUGUIEnhanceItem UDragEnhanceView",
                "/Canvas/UIRoot/MainPanel/UpPanel/Info/ScrollRect/Viewport/Content/Ads/Item4: RectangleImage AsyncImageDownload MyUGUIEnhanceItem UDragEnhanceView",
                "!/Canvas/UIRoot/ReUseUI/Login: LoginDlg",
                "/Canvas/UIRoot/ReUseUI/Login/LoginPanel/AccountLine/Account: InputField",
                "/Canvas/UIRoot/ReUseUI/Login/LoginPanel/PasswordLine/Password: InputField",
                "!/Canvas/UIRoot/ReUseUI/OtherPlayer: ",
                "!/Canvas/UIRoot/ReUseUI/RecommendRecord: RecommendRecordDlg btnNew=ButtonNew btnHot=ButtonHot",
                "/Canvas/UIRoot/ReUseUI/RecommendRecord/ButtonNew: Image Button",
                "/Canvas/UIRoot/ReUseUI/RecommendRecord/ButtonNew/Text: Text",
                "/Canvas/UIRoot/ReUseUI/RecommendRecord/ButtonHot: Image Button",
                "/Canvas/UIRoot/ReUseUI/RecommendRecord/ButtonHot/Text: Text",
                "/Canvas/UIRoot/ReUseUI/RecommendRecord/Loop Vertical Scroll Rect: LoopVerticalScrollRect prefabSource.prefabName=Prefabs/RecommendRecordItem SG.InitOnStart",
                "!/Canvas/UIRoot/ReUseUI/RecommendRecord/Share: ShareRecordDlg",
                "!/Canvas/UIRoot/ReUseUI/Friend: FriendDlg prefabFriendList=@Prefabs/UI/FriendList prefabFriendChat=@Prefabs/UI/FriendChat",
                "!/Canvas/UIRoot/ReUseUI/Match: AudioSource MatchGameDlg goChooseGame=ChooseGame goMatchGame=MatchGame goReady=Ready goHead=Ready/Head scrollView=ChooseGame/ScrollView",
                "/Canvas/UIRoot/ReUseUI/Match/ChooseGame/ScrollView: LoopVerticalScrollRect prefabSource.prefabName=Prefabs/ChooseGameItem SG.InitOnStart",
                "/Canvas/UIRoot/ReUseUI/Match/Ready/Head/0: ",
                "/Canvas/UIRoot/ReUseUI/Match/Ready/Head/1: ",
                "/Canvas/UIRoot/ReUseUI/Match/Ready/Head/2: ",
                "/Canvas/UIRoot/ReUseUI/Match/Ready/Head/3: ",
                "!/Canvas/UIRoot/ReUseUI/Competition: CompetitionDlg detail=Detail schedule=Schedule askSignUp=AskSignUp",
                "/Canvas/UIRoot/ReUseUI/Competition/Loop Vertical Scroll Rect: LoopVerticalScrollRect prefabSource.prefabName=Prefabs/CompetitionItem SG.InitOnStart",
                "!/Canvas/UIRoot/ReUseUI/Competition/Detail: ",
                "!/Canvas/UIRoot/ReUseUI/Competition/Schedule: CompetitionSubScheduleDlg content=Content",
                "!/Canvas/UIRoot/ReUseUI/Competition/AskSignUp: ",
                "/Canvas/UIRoot/PopWindow: ",
                "!/Canvas/Personal: ",
                "/Canvas/UIRoot: UIRootManager prefabUnlockGameDlg=@Prefabs/UI/UnlockGameDlg",
                "!/Canvas/UIRoot/ReUseUI/Support: AsyncImageDownload SupportDlg itemPrefab=@Prefabs/UI/VIPItem ImageTip=@Prefabs/UI/ImageTipPrefab Content=ScrollView/Viewport/Content",
            },
            ["Hall"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController",
                "/Canvas/Hall: HallDlg scrollView=ScrollView ruleIntroducePrefab=@Prefabs/UI/WebViewDlg_New",
                "/Canvas/Hall/ScrollView: LoopVerticalScrollRect prefabSource.prefabName=Prefabs/RoomItem SG.InitOnStart DragScrollView",
                "/Canvas/Hall/Top/ImageBG/ImageTrump/NotificationHall: NotificationAnimation",
                "!/Canvas/Hall/AskInputPwd: ",
                "/Canvas/Hall/AskInputPwd/ImageBG/InputField: InputField m_TextComponent=Text",
                "!/Canvas/Hall/AskReturnGame: ",
                "/Canvas/HallBottom: HallBottomDlg pages=/Canvas/Hall,,/Canvas/Rank,,/Canvas/Personal",
                "!/Canvas/Room: RoomDlg invitePrefab=@Prefabs/UI/Invite",
                "!/Canvas/Room/Chat: ChatDlg",
                "!/Canvas/NotificationDlg: NotificationDlg",
                "/Canvas/Room/ImageTop/ImageTrump/NotificationRoom: NotificationAnimation",
                "/Canvas/Room/ImageGift: GiftDlg",
                "/Canvas/Room/ImageGift/BoomGiftInfo/ImageGiftInfos/Gift0/Button0: Button",
                "/Canvas/Room/ImageGift/BoomGiftInfo/ImageGiftInfos/Gift1/Button1: Button",
                "!/Canvas/CreateRoom: CreateRoomDlg goRoomMode=ImageBG/subRoot/RoomMode goGameMode=ImageBG/subRoot/GameMode goBountyMode=ImageBG/subRoot/BountyMode goNum=ImageBG/subRoot/Num goTime=ImageBG/subRoot/Time",
                "/Canvas/CreateRoom/ImageBG/subRoot/InputFieldRoomName: InputField",
                "/Canvas/CreateRoom/ImageBG/subRoot/InputFieldRoomPwd: InputField",
                "!/Canvas/Personal: PersonalDlg",
                // the personal page's fields and dialogs, the titles, another player's card
                "/Canvas/Personal: PersonalDlg userData=Info/Name,Info/Exp,Info/Meili,Info/Gold,Info/Diamond,Info/Standings,Info/Win,Info/Total,Info/Score,Info/Escape,Info/Level,Info/Title"
                    + " userHead=Head musicBtn=Music AudioBtn=Audio",
                "/Canvas/Personal/Head: RectangleImage AsyncImageDownload",
                "/Canvas/Personal/Music: Image Button ToggleButtonController",
                "/Canvas/Personal/Audio: Image Button ToggleButtonController",
                // the nickname dialog is found by GameObject.Find when it opens: the page holds it shown
                "/Canvas/Personal/Nickname: ",
                "/Canvas/Personal/Nickname/ImageBG/InputField: InputField",
                "!/Canvas/Personal/ChangeHead: AvatarChangeDlg buttonClose=BtnClose buttonGo=BtnGo preview=Preview diamondCost=Cost",
                "/Canvas/Personal/ChangeHead/Cost: Text",
                "!/Canvas/TitleOption: TitleDlg",
                "/Canvas/TitleOption/Loop Vertical Scroll Rect: LoopVerticalScrollRect prefabSource.prefabName=Prefabs/TitleItem m_Content=Content SG.InitOnStart",
                "/Canvas/OtherPlayer: OtherPlayerDlg verticalValues.avatar=ImageVBg/Avatar verticalValues.head=ImageVBg/Head verticalValues.tName=ImageVBg/Name verticalValues.tMeili=ImageVBg/Meili verticalValues.titleBg=ImageVBg/TitleBg verticalValues.tTitle=ImageVBg/TitleBg/Title verticalValues.imageVIP=ImageVBg/VIP",
                "/Canvas/OtherPlayer/ImageVBg/ImageScrollView/Loop Vertical Scroll Rect: LoopVerticalScrollRect prefabSource.prefabName=Prefabs/OtherPlayerItem SG.InitOnStart",
                "/Canvas/OtherPlayer/ImageVBg/Avatar: Image AsyncImageDownload",
                "/Canvas/OtherPlayer/ImageVBg/Head: RectangleImage AsyncImageDownload",
                "!/Canvas/OtherPlayer: ",
                "!/Canvas/NotEnoughGold: NotEnoughGoldDlg",
                "!/Canvas/Achievement: AchievementDlg total=ImageBg/TextTotal",
                "/Canvas/Achievement/ImageBg/Loop Vertical Scroll Rect: LoopVerticalScrollRect prefabSource.prefabName=Prefabs/AchievementItem SG.InitOnStart",
                "!/Canvas/Rank: RankDlg btns=ImageTop/ButtonMeili,ImageTop/ButtonScore,ImageTop/ButtonBattleScore",
                "/Canvas/Rank/ImageTop/ButtonMeili: Image Button",
                "/Canvas/Rank/ImageTop/ButtonScore: Image Button",
                "/Canvas/Rank/ImageTop/ButtonBattleScore: Image Button",
                "/Canvas/Rank/ImageBg/TextInfo: Text",
                "/Canvas/Rank/ScrollView: LoopVerticalScrollRect prefabSource.prefabName=Prefabs/RankItem SG.InitOnStart",
                "!/Canvas/RecordInfo: RecordInfoDlg recordInfoItemPrefab=@Prefabs/RecordInfoItem askDlg=AskDlg onListDlg=OnListDlg",
                "/Canvas/RecordInfo/Scroll View: ScrollRect",
                "!/Canvas/RecordInfo/AskDlg: ",
                "/Canvas/RecordInfo/AskDlg/TextContent: Text",
                "!/Canvas/RecordInfo/OnListDlg: ",
                "/Canvas/RecordInfo/OnListDlg/InputField: InputField",
                "/Canvas/RecordInfo/OnListDlg/TextTip: Text",
                "!/Canvas/RecordInfo/Share: ShareRecordDlg",
                "/Canvas/GameTitleCache: GameTitleCache",
                "!/Canvas/BuyRoomCard: BuyRoomCardDlg inputField=InputField",
                "!/Canvas/Personal/StoneExchangeGoldDlg: StoneExchangeGoldDlg inputField=ImageBG/InputField",
                "!/Canvas/Room/bubbleTip: ",
                "/Canvas/Background: ",
                "!/Canvas/Competition: CompetitionDlg detail=Detail schedule=Schedule askSignUp=AskSignUp",
                "/Canvas/Competition/Loop Vertical Scroll Rect: LoopVerticalScrollRect prefabSource.prefabName=Prefabs/CompetitionItem SG.InitOnStart",
                "!/Canvas/Competition/Detail: ",
                "!/Canvas/Competition/Schedule: CompetitionSubScheduleDlg content=Content",
                "!/Canvas/Competition/AskSignUp: ",
            }
            // the create dialog's option groups (each ends with a child the options never use) and the 2v2 seats
            .Concat(new[] { "RoomMode:3", "GameMode:6", "BountyMode:4", "Num:6", "Time:4" }.SelectMany(g => Enumerable.Range(0, int.Parse(g.Split(':')[1]))
                .Select(i => "/Canvas/CreateRoom/ImageBG/subRoot/" + g.Split(':')[0] + "/" + i + ": Button")))
            .Concat(Enumerable.Range(0, 4).Select(i => "/Canvas/Room/Player2VS2Root/PlayerInfoRoot/" + i + ": RoomMemberItem seatID=" + i)).ToArray(),
            ["Shop"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController",
                "/Canvas/Shop: ShopDlg TextDiamond=Top/Diamond/TextDiamond",
                // the user-info refresh looks for the other scenes' panels first: the Shop scene has none of them
                "!/Canvas/OtherPlayer: ",
                "!/Canvas/Personal: ",
                "!/Canvas/UIRoot/MainPanel/UpPanel/Personal: ",
                "!/Canvas/UIRoot/MainPanel/UpPanel/PK: ",
                "/Canvas/Shop/Loop Vertical Scroll Rect: LoopVerticalScrollRect prefabSource.prefabName=Prefabs/SkinInfoItem SG.InitOnStart",
                "!/Canvas/AskBuy: ",
                "/Canvas/AskBuy/ImageBG/TextNum: Text",
            },
            ["Switch"] = new[] {
                "/Main Camera: Camera SwitchCanvasController SwitchScene",
            },
            ["Carcassonne"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController",
                "/Canvas/GameTop: CCS_GameTopDlg askGiveUpDlg=AskGiveUp teamImg=ImageBg/TeamBlue,ImageBg/TeamRed",
                "!/Canvas/GameTop/ImageBg/TeamBlue: Image",
                "!/Canvas/GameTop/ImageBg/TeamRed: Image",
                "!/Canvas/GameTop/ImageBg/ButtonGiveUp: Button",
                "!/Canvas/GameTop/AskGiveUp: ",
                "/Canvas/GameTop/ImageBg/Title: Text",
                "/Canvas/GameBottom: CCS_GameBottomDlg",
                "!/Canvas/TileLibrary: CCS_GameTileLibraryDlg",
                "!/Canvas/GameEnd: CCS_GameEndDlg playerScore0=Scores/playerScore0 teamRoot=Team textBlueScore=Team/BlueScore textRedScore=Team/RedScore teamPlayerScore=Team/Players/playerScore0,Team/Players/playerScore1,Team/Players/playerScore2,Team/Players/playerScore3",
                "!/Canvas/GameEnd/Team: ",
                "/Canvas/GameEnd/Team/BlueScore: Text",
                "/Canvas/GameEnd/Team/RedScore: Text",
                "/Canvas/GameEnd/Team/Players/playerScore0: AsyncImageDownload",
                "/Canvas/GameEnd/Team/Players/playerScore1: AsyncImageDownload",
                "/Canvas/GameEnd/Team/Players/playerScore2: AsyncImageDownload",
                "/Canvas/GameEnd/Team/Players/playerScore3: AsyncImageDownload",
                "/Canvas/GameEnd/Scores: ContentSizeFitter",
                "!/Canvas/GameEnd/Scores/playerScore0: AsyncImageDownload",
                "!/Canvas/GainScore: CCS_GainScoreDlg",
                "!/Canvas/StartGameFailDlg: CCS_StartGameFailDlg",
                "!/Canvas/Replay: ReplayDlg",
                "!/Canvas/Tutorial: CCS_Tutorial goAsk=Ask stepProcess=StepProcess",
                "!/Canvas/Tutorial/StepProcess/0: ",
                "!/Canvas/Tutorial/StepProcess/1: ",
                "!/Canvas/Tutorial/StepProcess/2: ",
                "!/Canvas/Tutorial/StepProcess/3: ",
                "!/Canvas/Tutorial/StepProcess/4: ",
                "!/Canvas/Tutorial/StepProcess/5: ",
                "!/Canvas/Tutorial/StepProcess/6: ",
                "!/Canvas/Tutorial/StepProcess/7: ",
                "!/Canvas/Tutorial/StepProcess/8: ",
                "!/Canvas/Tutorial/StepProcess/9: ",
                "!/Canvas/Tutorial/StepProcess/10: ",
                "!/Canvas/Tutorial/StepProcess/11: ",
                "!/Canvas/Tutorial/StepProcess/12: ",
                "!/Canvas/Tutorial/StepProcess/13: ",
                "!/Canvas/Tutorial/StepProcess/14: ",
                "/Main Camera: Camera CCS_CameraController",
                "/AudioManager: CCS_AudioManager",
                "/TileRoot/Background: SpriteRenderer",
                "/TileRoot: CCS_TilesMgr",
            },
            ["Manila"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController",
                "!/Canvas/PanelGuideNotice: MNL_PanelGameGuideNotice",
                "/Main Camera: Camera MNL_GameCamera",
                "/GameGuide: MNL_GameGuide",
                // the four goods hold their ship seats (goods 0 jade, 1 nutmeg, 2 silk, 3 ginseng)
                "/Game/Goods/stock0: Goods id=0 coinnum=36",
                "/Game/Goods/stock1: Goods id=1 coinnum=24",
                "/Game/Goods/stock2: Goods id=2 coinnum=30",
                "/Game/Goods/stock3: Goods id=3 coinnum=18",
            }.Concat(Enumerable.Range(0, 24).Select(i => "/Game/" + (i < 11 ? "Board" : "Goods/stock" + (i >= 20 ? 0 : i >= 17 ? 3 : i >= 14 ? 2 : 1))
                + "/seat" + i + ": CircleCollider2D RedCostButton ID=" + i + " cost=" + new[] { 2, 5, 5, 5, 4, 3, 2, 2, 3, 4, 0, 2, 3, 4, 3, 4, 5, 1, 2, 3, 3, 4, 5, 5 }[i]))
            .Concat(Enumerable.Range(0, 3).Select(i => "/Game/Ships/ship" + i + ": SpriteRenderer BoxCollider2D AudioSource Ship id=" + i))
            .Concat(Enumerable.Range(0, 5).Select(i => "/Canvas/PlayerInfo/player" + i + ": PanelPlayer AsyncImageDownload"))
            .Concat(Enumerable.Range(0, 5).Select(i => "/Game/panelGameOver/playerRankInfo" + i + ": PanelPlayerRankInfo AsyncImageDownload"))
            .Concat(new[] {
                "/Game/Pirates: BoxCollider2D Pirates redCostButton_Pirate1=/Game/Board/seat2 redCostButton_Pirate2=/Game/Board/seat3",
                "/Game: MNL_MainGame pirates=Pirates ships=Ships/ship0,Ships/ship1,Ships/ship2 ports=SeaPort/portA,SeaPort/portB,SeaPort/portC,Wreck/wreckA,Wreck/wreckB,Wreck/wreckC"
                    + " goods=Goods/stock0,Goods/stock1,Goods/stock2,Goods/stock3 panelPlayers=" + string.Join(",", Enumerable.Range(0, 5).Select(i => "/Canvas/PlayerInfo/player" + i))
                    + " redCostButtons=" + string.Join(",", Enumerable.Range(0, 24).Select(i => (i < 11 ? "Board" : "Goods/stock" + (i >= 20 ? 0 : i >= 17 ? 3 : i >= 14 ? 2 : 1)) + "/seat" + i)),
                "/Game/dicesRock: DicesRock dices=dice0,dice1,dice2,dice3",
                "!/Game/panelMortgageStock: PanelMortgageStock",
                "!/Game/panelMortgageHintMessage: PanelMortgageHintMessage panelMortgageStock=/Game/panelMortgageStock",
                "/Game/panelGameOver: PanelGameOver playerRankInfo=" + string.Join(",", Enumerable.Range(0, 5).Select(i => "playerRankInfo" + i)),
            }).ToArray(),
            ["Stones"] = new[] {
                "/Canvas: Canvas CanvasScaler",
                "/Canvas/Root: StonesGame",
            },
            ["Bricks"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController",
                "/Root: Bricks.GameControl Prefab_dish=@Bricks/Dish",
                "/Root/view_showBoard_Lines1: UIPlaceControl line=1",
                "/Root/view_showBoard_Lines2: UIPlaceControl line=2",
                "/Root/view_showBoard_Lines3: UIPlaceControl line=3",
                "/Root/view_showBoard_Lines4: UIPlaceControl line=4",
            },
            ["CatanIsland"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController",
                "/Root/Canvas: Canvas",
                "!/Root/Canvas/toast: Image", "/Root/Canvas/toast/Text: Text",
                // the board's hexagons, corners and sides are made from the server's map
                "/Root/Canvas/Board: ",
                "/Root/Canvas/text_dices: Text", "!/Root/Canvas/Btn_Dice: Image Button", "!/Root/Canvas/Btn_EndTurn: Image Button",
                "/Root/Canvas/Btn_Surrender: Image Button", "/Root/Canvas/Btn_Exit: Image Button",
                "!/Root/Canvas/view_SureExit: Image", "!/Root/Canvas/view_SureSurrender: Image",
                "!/Root/Canvas/view_gameOver: Image", "/Root/Canvas/view_gameOver/text_winner: Text",
                "/Root/Canvas/view_gameOver/text_useTime: Text", "/Root/Canvas/view_gameOver/text_useRound: Text",
            }.Concat(Enumerable.Range(0, 4).SelectMany(i => new[] {
                // a seat's panel (name, score, cards in hand, knights used, its turn) and its row in the result
                "/Root/Canvas/Players/P" + i + ": CatanPlayerControl text_nickname=Name text_score=Score text_resourceNum=ResourceNum text_knight=Knight flag_turn=Turn",
                "/Root/Canvas/Players/P" + i + "/Name: Text", "/Root/Canvas/Players/P" + i + "/Score: Text", "/Root/Canvas/Players/P" + i + "/ResourceNum: Text",
                "/Root/Canvas/Players/P" + i + "/Knight: Text", "!/Root/Canvas/Players/P" + i + "/Turn: Image",
                "/Root/Canvas/view_gameOver/Players/" + i + "/0: Text", "/Root/Canvas/view_gameOver/Players/" + i + "/1: Text",
            })).Concat(Enumerable.Range(1, 5).SelectMany(i => new[] {
                // the user's hand: resources wood to stone, cards knight to victory point
                "/Root/Canvas/Hand/Resources/" + i + ": Text", "/Root/Canvas/Hand/Cards/" + i + ": Text Button",
            })).Concat(new[] {
                "!/Root/Canvas/ViewBuyResource/img_bank: Image", "!/Root/Canvas/ViewBuyResource/img_own: Image",
                "/Root/Canvas/ViewBuyResource/img_own/0: ", "/Root/Canvas/ViewBuyResource/img_own/1: Text m_Text=0",
                "/Root/Canvas/ViewBuyResource/text_percent: Text", "/Root/Canvas/ViewBuyResource/Btn_Sure: Image Button",
            }).Concat(Enumerable.Range(0, 6).Select(i => "!/Root/Canvas/ViewBuyResource/Icons/" + i + ": Image")).Concat(
                // a count button: its digit sprites (child 0) and its label (child 1)
                new[] { "ViewBuyResource/Btns", "ViewBuyResource/Copys", "ViewChooseResources/Btns", "ViewChooseResources/Copys" }.SelectMany(list => Enumerable.Range(1, 5).SelectMany(i => new[] {
                (list.EndsWith("Resources/Copys") ? "!" : "") + "/Root/Canvas/" + list + "/" + i + ": Image Button",
                "/Root/Canvas/" + list + "/" + i + "/0: ", "/Root/Canvas/" + list + "/" + i + "/1: Text m_Text=0",
            }))).Concat(new[] {
                "/Root/Canvas/ViewChooseResources/Titles/0: ", "/Root/Canvas/ViewChooseResources/Titles/1: ", "/Root/Canvas/ViewChooseResources/Titles/2: ",
                "/Root/Canvas/ViewChooseResources/text_info: Text", "/Root/Canvas/ViewChooseResources/Btn_Sure: Image Button",
                "/Root/Canvas/ViewChooseResources/Btn_Cancel: Image Button",
                "/CatanPrefabs/countNum: Image",
                "!/Root/Canvas/ViewBuyResource: ViewBuyResourceControl Btns=Btns/* Btn_Copys=Copys/* img_bank=img_bank text_percent=text_percent img_own=img_own Btn_Sure=Btn_Sure chooseIcons=Icons/* gameControl=/Root",
                "!/Root/Canvas/ViewChooseResources: ViewChooseResourcesControl Btns=Btns/* Btn_Copys=Copys/* titleView=Titles text_info=text_info Btn_Sure=Btn_Sure Btn_Cancel=Btn_Cancel gameControl=/Root",
                "/Root: CatanIsland.GameControl Prefab_countNum=/CatanPrefabs/countNum playerControls=Canvas/Players/* toast=Canvas/toast watchPosition=Canvas/watchPosition"
                    + " view_buyResource=Canvas/ViewBuyResource view_chooseResources=Canvas/ViewChooseResources"
                    + " board=Canvas/Board Prefab_hexagon=@CatanIsland/Hexagon Prefab_corner=@CatanIsland/Corner Prefab_side=@CatanIsland/Side"
                    + " hand=Canvas/Hand text_resources=Canvas/Hand/Resources/* text_cards=Canvas/Hand/Cards/* text_dices=Canvas/text_dices"
                    + " btn_dice=Canvas/Btn_Dice btn_endTurn=Canvas/Btn_EndTurn btn_surrender=Canvas/Btn_Surrender btn_exit=Canvas/Btn_Exit"
                    + " view_SureExit=Canvas/view_SureExit view_SureSurrender=Canvas/view_SureSurrender view_gameOver=Canvas/view_gameOver"
                    + " text_winner=Canvas/view_gameOver/text_winner text_useTime=Canvas/view_gameOver/text_useTime text_useRound=Canvas/view_gameOver/text_useRound"
                    + " playerInfos=Canvas/view_gameOver/Players/*",
            }).ToArray(),
            ["BearsPark"] = new[] {
                // four seats and their parks; a park holds its maps (child 0) and its cards (child 1)
                "/Root/Maps/M0/0: ", "/Root/Maps/M0/1: ", "/Root/Maps/M1/0: ", "/Root/Maps/M1/1: ",
                "/Root/Maps/M2/0: ", "/Root/Maps/M2/1: ", "/Root/Maps/M3/0: ", "/Root/Maps/M3/1: ",
                "/Root/UI/Canvas/UI/Players/P0: BearsPark_PlayerControl", "/Root/UI/Canvas/UI/Players/P1: BearsPark_PlayerControl",
                "/Root/UI/Canvas/UI/Players/P2: BearsPark_PlayerControl", "/Root/UI/Canvas/UI/Players/P3: BearsPark_PlayerControl",
                "/Root: BearsPark_GameControl players=UI/Canvas/UI/Players/P0,UI/Canvas/UI/Players/P1,UI/Canvas/UI/Players/P2,UI/Canvas/UI/Players/P3"
                    + " transform_playersMaps=Maps/M0,Maps/M1,Maps/M2,Maps/M3 guideView=UI/Canvas/Guide Prefab_Map=@BearsPark/Map"
                    + " Prefab_Cards=" + string.Join(",", Enumerable.Repeat("@BearsPark/ParkCard", 19)) + " view_touchMarker=UI/Canvas/TouchMarker",
                // the touch area a held card or the watched park is dragged in: the screen, from its lower-left corner (child 0) to its upper-right (child 1), either way it is turned (1334x750 or 750x1334)
                "/Root/UI/Canvas/TouchMarker/0: ", "/Root/UI/Canvas/TouchMarker/1: RectTransform anchoredPosition=1334,1334",
                // the guide's three pages and their steps
                "!/Root/UI/Canvas/Guide: ",
            }.Concat(new[] { 3, 11, 4 }.SelectMany((steps, page) => new[] { "!/Root/UI/Canvas/Guide/P" + page + ": " }
                .Concat(Enumerable.Range(0, steps).Select(step => "!/Root/UI/Canvas/Guide/P" + page + "/" + step + ": ")))).ToArray(),
            ["MrJack"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController",
                // the UI's layers; the game panel (the map) is the prefab MrJack/Prefabs/UI/UIGamePanel added to the bottom layer
                "/UIMain/Camera: Camera",
                "/UIMain/Camera/Canvas: Canvas CanvasScaler",
                "/UIMain/Camera/Canvas/PanelMain: MrJack_PanelMainUIController _speakBtn=PanelTop/ButtonSpeak _louderBtn=PanelTop/ButtonLouder",
                "/UIMain/Camera/Canvas/PanelMain/PanelBackground: ",
                "/UIMain/Camera/Canvas/PanelMain/PanelBottom: ",
                "/UIMain/Camera/Canvas/PanelMain/PanelTop: ",
                "/UIMain/Camera/Canvas/PanelMain/PanelTop/ButtonSpeak: Image Button",
                "/UIMain/Camera/Canvas/PanelMain/PanelTop/ButtonLouder: Image Button",
                "/UIMain/Camera/Canvas/PanelMain/PanelMask: Image",
                "!/UIMain/Camera/Canvas/PanelMain/PanelCanoperate: Image",
                "!/UIMain/Camera/Canvas/PanelMain/PanelPopupWindow: ",
                "/UIMain/Camera/Canvas/PanelMain/PanelPopupTip: ",
                "/UIMain/Camera/Canvas/PanelMain/PanelToast: ",
                "!/UIMain/Camera/Canvas/PanelMain/PanelDebug: ",
                "/SoundManager: MrJack_SoundManager efxSource=Efx musicSource=Music",
            },
            ["Dominion"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController Dominion_GameProcedure panelConfirmPrefab=/DominionConfirm cardPrefabs=" + string.Join(",", Enum.GetNames(typeof(CardKind)).Select(c => "/DominionCards/" + c)),
                "/Canvas: Dominion_Animation transCashRoot=CashCardRoot transScoreRoot=ScoreCardRoot transPurchaseRoot=PurchaseCardRoot transUIRoot=UIRoot" +
                    " transHandRoot=HandCardRoot transShownRoot=ShownCardRoot transTempRoot=TempRoot transHarbingerRoot=HarbingerRoot pro=/Canvas handCtrl=HandCardRoot",
                "/Canvas/HandCardRoot: Dominion_HandCardController",
                // of the UI root's child list only the third, the action buttons, is read
                "/Canvas/UIRoot: Dominion_UIRootController childTransforms=Players,Infos,Actions",
            }.Concat(Enum.GetNames(typeof(Buttons)).Select(b => "!/Canvas/UIRoot/Actions/" + b + ": Image Button")).Concat(new[] {
                "/Canvas/UIRoot/Players: AsyncImageDownload",
                // the picked cards and the revealed ones lie on the table beside the UI root, which looks them up there
                "/Canvas/TempRoot: Dominion_TempController",
                "/Canvas/HarbingerRoot: Dominion_HarbingerController",
                // the yes/no dialog that give up and return copy onto the Canvas
                "/DominionConfirm: Image",
                "/DominionConfirm/Content: Text",
                "/DominionConfirm/ButtonConfirm: Image Button",
                "/DominionConfirm/ButtonCancel: Image Button",
            }.Concat(Enum.GetNames(typeof(CardKind)).SelectMany(c => new[] {
                // a card prefab: the card (face, then back) under a root named for it; the face's art, and its count badge last
                "/DominionCards/" + c + ": RectTransform CanvasGroup",
                "/DominionCards/" + c + "/front: Image Dominion_Card",
                "/DominionCards/" + c + "/back: Image",
                "/DominionCards/" + c + "/front/CardImage: Image",
                "/DominionCards/" + c + "/front/lightImage: Image",
                // the marks of a card picked to remove or to trash
                "!/DominionCards/" + c + "/front/removeEffect: Image",
                "!/DominionCards/" + c + "/front/destroyEffect: Image",
                "/DominionCards/" + c + "/front/NumImage: Image",
                "/DominionCards/" + c + "/front/Num: Text",
            }))).ToArray(),
            ["Duel"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController",
                "/Main Camera: Camera",
                "/Game/SpriteManager: SpriteManager",
                "/Game/AudioManager: Duel_AudioManager",
                "/Canvas/PanelPlayerOpponentInfo: AsyncImageDownload Duel_PanelPlayerInfo panelPlayerWondersCard=PanelPage/Wonders panelPlayerEraCard=PanelPage/Card panelPlayerDevelopCard=PanelPage/Develop",
                "/Canvas/PanelPlayerOpponentInfo/PanelPage/Wonders: Duel_PanelPlayerWondersCard panelSeeOrBuildWonderCard=/Canvas/PanelSeeOrBuildWonderCard playerDiff=oppo",
                "/Canvas/PanelPlayerSelfInfo: AsyncImageDownload Duel_PanelPlayerInfo panelPlayerWondersCard=PanelPage/Wonders panelPlayerEraCard=PanelPage/Card panelPlayerDevelopCard=PanelPage/Develop",
                "/Canvas/PanelPlayerSelfInfo/PanelPage/Wonders: Duel_PanelPlayerWondersCard panelSeeOrBuildWonderCard=/Canvas/PanelSeeOrBuildWonderCard playerDiff=self",
            }.Concat(new[] { "Opponent", "Self" }.SelectMany(side => new[] {
                "/Canvas/PanelPlayer" + side + "Info/PanelPage/Card: Duel_PanelPlayerEraCard",
            }.Concat(Enumerable.Range(0, 5).Select(i => "/Canvas/PanelPlayer" + side + "Info/PanelPage/Develop/" + i + "/Image: Image")))).Concat(new[] {
                "!/Canvas/GameGuide: Duel_Guide",
            }).Concat(Enumerable.Range(0, 17).Select(i => "!/Canvas/GameGuide/Step_" + i + ": ")).Concat(new[] {
                "!/Canvas/PanelGuideNotice: Duel_PanelGuideNotice",
                "!/Canvas/PanelBuildEraCard: Duel_PanelBuildEraCard",
                "!/Canvas/PanelConfirmWonderFoundation: Duel_PanelConfirmWonderFoundation",
                "!/Canvas/PanelSelectWonderCard: Duel_PanelSelectWonderCard",
                "!/Canvas/PanelSeeOrBuildWonderCard: Duel_PanelSeeOrBuildWonderCard",
                "!/Canvas/PanelBuildDevelopCard: Duel_PanelBuildDevelopCard",
            }).Concat(Enumerable.Range(0, 5).SelectMany(i => new[] {
                "/Canvas/PanelBuildDevelopCard/Content/RightDevelop/Slot" + i + "/Image" + i + ": Image",
                "/Canvas/PanelBuildDevelopCard/Content/RightDevelop/Slot" + i + "/ImageCircle: Image",
            })).Concat(new[] {
                "!/Canvas/PanelSelectNewEraPlayerStart: Duel_PanelSelectNewEraPlayerStart",
                "!/Canvas/PanelSeeOrBuildEraCards: Duel_PanelSeeOrBuildEraCards",
                "!/Canvas/PanelGameOver: Duel_PanelGameOver",
                "!/Canvas/PanelAdmitGameDefeat: Duel_PanelAdmitGameDefeat",
                "!/Canvas/PanelGameActionHint: Duel_PanelGameActionHint",
                // the table card prefab: its face (EraCard) and highlight are its own children
                "!/DuelPrefabs/TableEraCard: BoxCollider2D Duel_TableEraCard eraCard=EraCard highLightObject=HighLight",
                "/DuelPrefabs/TableEraCard/EraCard: SpriteRenderer Duel_EraCard",
                "/DuelPrefabs/TableEraCard/HighLight: SpriteRenderer",
                "/Game/ResourceRoot: Duel_ResourceRoot prefab_TableEraCard=/DuelPrefabs/TableEraCard",
                "/Game: Duel_Game resourceRoot=ResourceRoot panelPlayerOpponentInfo=/Canvas/PanelPlayerOpponentInfo panelPlayerSelfInfo=/Canvas/PanelPlayerSelfInfo " +
                    "panelSelectWonderCard=/Canvas/PanelSelectWonderCard panelBuildEraCard=/Canvas/PanelBuildEraCard " +
                    "panelSeeOrBuildWonderCard=/Canvas/PanelSeeOrBuildWonderCard panelBuildDevelopCard=/Canvas/PanelBuildDevelopCard " +
                    "panelSelectNewEraPlayerStart=/Canvas/PanelSelectNewEraPlayerStart panelSeeOrBuildEraCards=/Canvas/PanelSeeOrBuildEraCards " +
                    "panelGameOver=/Canvas/PanelGameOver panelAdmitGameDefeat=/Canvas/PanelAdmitGameDefeat panelGameActionHint=/Canvas/PanelGameActionHint",
            }).ToArray(),
            ["Art"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController",
                "/SpriteManager: Art_SpriteManager",
                "!/Game/panelBidLandDialog: Art_PanelBidLandDialog scrollPrice=scrollView/scrollPrice",
                // the price wheel: four rows that loop along its curves in a content as high as the prices; the content hangs
                // from its top, a row stands on its bottom, and the row at the scroll view's centre is the price
                "/Game/panelBidLandDialog/scrollView: RectTransform m_SizeDelta=300,180 Art_ScrollRectView m_Content=scrollPrice",
                "/Game/panelBidLandDialog/scrollView/scrollPrice: RectTransform m_AnchorMin=0.5,0 m_AnchorMax=0.5,0 m_Pivot=0.5,1 InfinityGridLayoutGroup scrollRect=/Game/panelBidLandDialog/scrollView" +
                    " scrollPriceItems=Item0,Item1,Item2,Item3 positionCurve=0:0,1:1 siblingCurve=0:0,0.5:0.75,1:0",
            }.Concat(Enumerable.Range(0, 4).Select(i => "/Game/panelBidLandDialog/scrollView/scrollPrice/Item" + i + ": RectTransform m_AnchorMin=0.5,0 m_AnchorMax=0.5,0 Text Art_ScrollPriceItem"))
            .Concat(Enumerable.Range(0, 5).Select(i => "/Game/Players/PanelPlayer" + i + ": Art_PanelPlayerInfo AsyncImageDownload")).Concat(new[] {
                "/Game: Art_Game panelPlayers=Players/*",
            }).ToArray(),
            ["Santorini"] = new[] {
                "/Root/UILayer/Canvas: Canvas",
                "!/Root/UILayer/Canvas/toast: Image", "/Root/UILayer/Canvas/toast/Text: Text",
                "/Root/UILayer/Canvas/Heads/0: Image", "/Root/UILayer/Canvas/Heads/1: Image",
            }.Concat(Enumerable.Range(0, 4).SelectMany(i => new[] {
                // two pieces a seat, each with its owner's name
                "/Root/Pieces/" + i + ": Santorini.PlayerControl playerIndex=" + i / 2 + " nickName=NickName",
                "!/Root/Pieces/" + i + "/NickName: Text",
            })).Concat(Enumerable.Range(0, 25).SelectMany(i => new[] {
                // the board's spaces (row * 5 + column), each with its three levels and its dome
                "/Root/Board/" + i + ": Image Button",
                "!/Root/Board/" + i + "/1: Image", "!/Root/Board/" + i + "/2: Image", "!/Root/Board/" + i + "/3: Image", "!/Root/Board/" + i + "/Dome: Image",
            })).Concat(new[] {
                "!/Root/UILayer/Canvas/GameOver: Image", "/Root/UILayer/Canvas/GameOver/Winner: Text",
                "/Root: Santorini.GameControl playerControls=Pieces/* playerHeads=UILayer/Canvas/Heads/* toast=UILayer/Canvas/toast watchPosition=UILayer/Canvas/watchPosition"
                    + " spaces=Board/* panel_gameOver=UILayer/Canvas/GameOver text_winner=UILayer/Canvas/GameOver/Winner",
            }).ToArray(),
            ["LoveLetter"] = new[] {
                "/Canvas: Canvas CanvasScaler",
                "/Canvas/GameRoot: AsyncImageDownload LLGame playerRoot=PlayerRoot handCardRoot=HandCardRoot removeCardRoot=RemoveCardRoot panelConfirmPrefab=/LLPrefabs/ConfirmPanel cardsList=/LLCards/Guard,/LLCards/Priest,/LLCards/Baron,/LLCards/Handmaid,/LLCards/Prince,/LLCards/King,/LLCards/Countess,/LLCards/Princess",
                "/Canvas/GameRoot/PlayerRoot: LLPlayerRoot lightfire=/LLPrefabs/lightfire",
                "/Canvas/GameRoot/HandCardRoot: LLHandCardRoot",
                // the seats around the hand (at the centre), each a 200 by 200 trigger a dragged card is dropped on, lit while it is over it;
                // with two players both move to the centre's height: seat 0 to (-600,0), seat 1 to (-200,0)
                "/Canvas/GameRoot/PlayerRoot/0: LLPlayer RectTransform anchoredPosition=-600,-300 BoxCollider2D size=200,200",
                "/Canvas/GameRoot/PlayerRoot/1: LLPlayer RectTransform anchoredPosition=-200,300 BoxCollider2D size=200,200",
                "/Canvas/GameRoot/PlayerRoot/2: LLPlayer RectTransform anchoredPosition=200,300 BoxCollider2D size=200,200",
                "/Canvas/GameRoot/PlayerRoot/3: LLPlayer RectTransform anchoredPosition=600,-300 BoxCollider2D size=200,200",
                "!/Canvas/GameRoot/PlayerRoot/0/ImageSelect: Image", "!/Canvas/GameRoot/PlayerRoot/1/ImageSelect: Image",
                "!/Canvas/GameRoot/PlayerRoot/2/ImageSelect: Image", "!/Canvas/GameRoot/PlayerRoot/3/ImageSelect: Image",
                "/LLAudioManager: LLAudioManager AudioSource",
                // the yes/no dialog that give up and return copy onto the game root
                "/LLPrefabs/ConfirmPanel: Image",
                "/LLPrefabs/ConfirmPanel/Content: Text",
                "/LLPrefabs/ConfirmPanel/ButtonConfirm: Image Button",
                "/LLPrefabs/ConfirmPanel/ButtonCancel: Image Button",
                "/LLCards/Guard: Image CanvasGroup BoxCollider2D LLCard cardCode=1",
                "/LLCards/Priest: Image CanvasGroup BoxCollider2D LLCard cardCode=2",
                "/LLCards/Baron: Image CanvasGroup BoxCollider2D LLCard cardCode=3",
                "/LLCards/Handmaid: Image CanvasGroup BoxCollider2D LLCard cardCode=4",
                "/LLCards/Prince: Image CanvasGroup BoxCollider2D LLCard cardCode=5",
                "/LLCards/King: Image CanvasGroup BoxCollider2D LLCard cardCode=6",
                "/LLCards/Countess: Image CanvasGroup BoxCollider2D LLCard cardCode=7",
                "/LLCards/Princess: Image CanvasGroup BoxCollider2D LLCard cardCode=8",
            // each seat's token pips: 7 (two players), 5 (three) or 4 are shown
            }.Concat(Enumerable.Range(0, 4).SelectMany(seat => Enumerable.Range(1, 7).Select(i => "/Canvas/GameRoot/PlayerRoot/" + seat + "/Score/Image" + i + ": Image"))).ToArray(),
            ["Avalon"] = new[] {
                "/Canvas: Canvas CanvasScaler",
                // the panels' prefabs
                "/Prefabs/panelVote: Avalon.Avalon_PanelVote",
                "/Prefabs/panelVoteResult: Avalon.Avalon_PanelVoteResult",
                "/Prefabs/panelActionVote: Avalon.Avalon_PanelActionVote",
                "/Prefabs/panelActionVoteResult: Avalon.Avalon_PanelActionVoteResult",
                "/Prefabs/panelSpeakTurn: Avalon.Avalon_PanelSpeakTurn",
                "/Prefabs/panelAssassinResult: RectTransform",
                "/Canvas/GameRoot: CanvasGroup AudioSource AudioSource Avalon.Avalon_GVoiceControl Avalon.Avalon_GameRootControl playerRoot=playerRoot bottom=bottom"
                    + " panelVote=/Prefabs/panelVote panelVoteResult=/Prefabs/panelVoteResult panelActionVote=/Prefabs/panelActionVote"
                    + " panelActionVoteResult=/Prefabs/panelActionVoteResult panelSpeakTurn=/Prefabs/panelSpeakTurn panelAssassinResult=/Prefabs/panelAssassinResult",
                "/Canvas/GameRoot/playerRoot: Avalon.Avalon_PlayerRootControl",
                "!/Canvas/GameRoot/bottom/ButtonConfirm: Image Button",
            }.Concat(Enumerable.Range(0, 9).SelectMany(i => new[] {
                "!/Canvas/GameRoot/playerRoot/seat" + i + ": Avalon.Avalon_PlayerItemControl",
                "/Canvas/GameRoot/playerRoot/seat" + i + "/ButtonSkin: Image Button AsyncImageDownload",
                "!/Canvas/GameRoot/playerRoot/seat" + i + "/ImageChoose: Image",
            })).ToArray(),
            ["MillionsOfDollars"] = new[] {
                "/Canvas: Canvas CanvasScaler",
                "/Canvas/GameRoot: CanvasGroup AudioSource AudioSource AudioSource MillionsOfDollars.MillionsOfDollars_GVoiceControl"
                    + " MillionsOfDollars.MillionsOfDollars_GameRootControl playerRoot=playerRoot deal=deal chooseRole=ChooseRole chooseKick=ChooseKick",
                "/Canvas/GameRoot/playerRoot: MillionsOfDollars.MillionsOfDollars_PlayerRootControl",
                "!/Canvas/GameRoot/deal: MillionsOfDollars.MillionsOfDollars_DealPanelCtrl",
                "!/Canvas/GameRoot/ChooseRole: MillionsOfDollars.MillionsOfDollars_DealPanelCtrl",
                "!/Canvas/GameRoot/ChooseKick: MillionsOfDollars.MillionsOfDollars_KickPanelControl roles=roles",
                "/Canvas/GameRoot/ChooseKick/roles: ",
            }.Concat(Enumerable.Range(0, 6).Select(i => "!/Canvas/GameRoot/ChooseKick/roles/role" + i + ": Image")).Concat(new[] {
                "!/Canvas/GameRoot/ChooseKick/ButtonConfirm: Button",
            }).Concat(Enumerable.Range(0, 8).SelectMany(i => new[] {
                "!/Canvas/GameRoot/playerRoot/seat" + i + ": CanvasGroup MillionsOfDollars.MillionsOfDollars_PlayerItemControl",
                "/Canvas/GameRoot/playerRoot/seat" + i + "/ButtonSkin: Image Button AsyncImageDownload",
            })).ToArray(),
            ["Citadels"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController",
                "/Canvas/PanelPlayers/PanelPlayer0: Cita_PanelPlayer AsyncImageDownload",
                "/Canvas/PanelPlayers/PanelPlayer1: Cita_PanelPlayer AsyncImageDownload",
                "/Canvas/PanelPlayers/PanelPlayer2: Cita_PanelPlayer AsyncImageDownload",
                "/Canvas/PanelPlayers/PanelPlayer3: Cita_PanelPlayer AsyncImageDownload",
                "/Canvas/PanelPlayers/PanelPlayer4: Cita_PanelPlayer AsyncImageDownload",
                "/Canvas/PanelPlayers/PanelPlayer5: Cita_PanelPlayer AsyncImageDownload",
                "/Canvas/PanelPlayers/PanelPlayer6: Cita_PanelPlayer AsyncImageDownload",
                "/SpriteManager: Cita_SpriteManager",
                "/RobotGameJudge: Cita_RobotGameJudge",
                "/GameGuide: Cita_GameGuide",
            }.Concat(Enumerable.Range(0, 14).Select(i => "!/GameGuide/Step_" + i + ": ")).Concat(new[] {
                "/Canvas/PanelTop: Cita_PanelTop",
                "/Canvas/PanelVoice: Cita_PanelVoice",
                "!/Canvas/PanelPreviewOrDestroyCard: Cita_PanelPreviewOrDestroyCard",
                "/Game: Cita_Game panelTop=/Canvas/PanelTop panelVoice=/Canvas/PanelVoice panelPreviewOrDestroyCard=/Canvas/PanelPreviewOrDestroyCard" +
                    " panelPlayerList=" + string.Join(",", Enumerable.Range(0, 7).Select(i => "/Canvas/PanelPlayers/PanelPlayer" + i)),
            }).ToArray(),
            ["Uno"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController",
                "/Canvas/Players/0: Uno_Player",
                "/Canvas/Players/1: Uno_Player",
                "/Canvas/Players/2: Uno_Player",
                "/Canvas/Players/3: Uno_Player",
                "/Canvas/Players/4: Uno_Player",
                "/Canvas/Players/5: Uno_Player",
                "/Canvas/CardsBtm: Uno_CardsBtmController",
                "/Canvas/ChoosePlayerNum: Uno_ChoosePlayerNumDlg",
                "!/Canvas/ChooseColor: Uno_ChooseColorDlg",
                "!/Canvas/Doubt: Uno_DoubtDlg",
                "!/Canvas/GameEnd: Uno_GameEndDlg",
                "!/Canvas/Tutorial: Uno_Tutorial goAskSkip=ImageAskSkip goGuide=Guide",
                "/AudioManager: Uno_AudioManager",
                "/Canvas/GameController: Uno_GameController playerRoot=/Canvas/Players cardsBtmRoot=/Canvas/CardsBtm chooseColor=/Canvas/ChooseColor gameEnd=/Canvas/GameEnd choosePlayerNum=/Canvas/ChoosePlayerNum",
            },
            ["Saboteur"] = new[] {
                "/Canvas: Canvas CanvasScaler",
                "!/Prefabs: ",
            }.Concat(Enumerable.Range(5, 27).Concat(Enumerable.Range(109, 26)).Select(id => "/Prefabs/card" + id + ": Saboteur.Saboteur_Card Button CanvasGroup"))
            .Concat(Enumerable.Range(3, 2).Select(id => "/Prefabs/card" + id + ": "))   // the goal cards a map shows: gold, stone
            .Concat(Enumerable.Range(0, 8).Select(i => "/Canvas/GameRoot/PlayerRoot/Player" + i + ": AsyncImageDownload Saboteur.Saboteur_PlayerItem"))
            .Concat(Enumerable.Range(0, 45).Select(i => "/Canvas/GameRoot/MazeRoot/Pos" + i + ": Saboteur.Saboteur_PosAchor"))
            .Concat(new[] {
                "!/Canvas/GameRoot/MazeConfirm: Saboteur.Saboteur_MazeConfirm",
                "!/Canvas/GameRoot/RepairConfirm: Saboteur.Saboteur_RepairConfirm",
                "!/Canvas/GameRoot/GameGuide: Saboteur.Saboteur_GameGuide",
                "/Canvas/GameRoot: Saboteur.Saboteur_GVoiceControl Saboteur.Saboteur_GameRootControl playerRoot=PlayerRoot mazeRoot=MazeRoot " +
                    "handCardRoot=HandCardRoot mazeConfirm=MazeConfirm repairConfirm=RepairConfirm gameGuide=GameGuide cardPrefabs=/Prefabs/*",
            }).ToArray(),
            ["Gizmos"] = new[] {
                "/Root: Gizmos_GameControl",
                // a counter digit sits in a box inside its flag, behind the flag's highlight (child 0)
                "!/Root/buff_buildCard2Minus1Ball/Light: Image",
                "/Root/buff_buildCard2Minus1Ball/Count/Num: Image",
                "!/Root/buff_buildOrderCardMinus1Ball/Light: Image",
                "/Root/buff_buildOrderCardMinus1Ball/Count/Num: Image",
                "!/Root/buff_buildSearchCardMinus1Ball/Light: Image",
                "/Root/buff_buildSearchCardMinus1Ball/Count/Num: Image",
                "!/Root/buff_freeBuildCard1Num/Light: Image",
                "/Root/buff_freeBuildCard1Num/Count/Num: Image",
                "!/Root/flag_chooseNum/Light: Image",
                "/Root/flag_chooseNum/Count/Num: Image",
                "!/Root/flag_orderNum/Light: Image",
                "/Root/flag_orderNum/Count/Num: Image",
                "!/Root/flag_searchNum/Light: Image",
                "/Root/flag_searchNum/Count/Num: Image",
                "/Root: Gizmos_GameControl image_buildCard2Minus1Ball=buff_buildCard2Minus1Ball/Count/Num image_buildOrderCardMinus1Ball=buff_buildOrderCardMinus1Ball/Count/Num"
                    + " image_buildSearchCardMinus1Ball=buff_buildSearchCardMinus1Ball/Count/Num image_freeBuildCard1Num=buff_freeBuildCard1Num/Count/Num"
                    + " image_canChooseNum=flag_chooseNum/Count/Num image_canOrderNum=flag_orderNum/Count/Num image_canSearchNum=flag_searchNum/Count/Num"
                    + " buff_buildCard2Minus1Ball=buff_buildCard2Minus1Ball buff_buildOrderCardMinus1Ball=buff_buildOrderCardMinus1Ball buff_buildSearchCardMinus1Ball=buff_buildSearchCardMinus1Ball"
                    + " buff_freeBuildCard1Num=buff_freeBuildCard1Num flag_chooseNum=flag_chooseNum flag_orderNum=flag_orderNum flag_searchNum=flag_searchNum"
                    + " playerControls=Canvas/RootScale/Player0,Canvas/RootScale/Player1,Canvas/RootScale/Player2,Canvas/RootScale/Player3 guideView=Canvas/RootScale/Guide",
                // the tutorial's two pages and their steps
                "!/Root/Canvas/RootScale/Guide: ",
            }.Concat(new[] { 4, 8 }.SelectMany((steps, page) => new[] { "!/Root/Canvas/RootScale/Guide/P" + page + ": " }
                .Concat(Enumerable.Range(0, steps).Select(step => "!/Root/Canvas/RootScale/Guide/P" + page + "/" + step + ": ")))).ToArray(),
            ["SpiceRoad"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController",
                "/SpriteManager: Spice_SpriteManager",
                // the card prefabs (kept under an inactive holder): a card shows its spices in the images of its Region
                "!/PrefabsManager/Prefabs: ",
                "/PrefabsManager/Prefabs/tableTraderCard: Image Spice_TableTraderCard",
                "/PrefabsManager/Prefabs/tableScoreCard: Image Spice_TableScoreCard",
                "/PrefabsManager/Prefabs/handTraderCard: Image Spice_HandTraderCard",
                "/PrefabsManager/Prefabs/playerHandTraderCard: Image Spice_PlayerTraderCard",
                "/PrefabsManager: Spice_PrefabsManager tableTraderCard=Prefabs/tableTraderCard tableScoreCard=Prefabs/tableScoreCard" +
                    " handTraderCard=Prefabs/handTraderCard playerHandTraderCard=Prefabs/playerHandTraderCard",
                "/GameGuide: Spice_GameGuide",
            }.Concat(Enumerable.Range(0, 14).Select(i => "!/GameGuide/Step_" + i + ": "))
            .Concat(Enumerable.Range(0, 5).Select(i => "/Canvas/PanelPlayers/PanelPlayer" + i + ": Spice_PanelPlayer AsyncImageDownload"))
            .Concat(Enumerable.Range(0, 5).SelectMany(i => new[] { "Right", "Center" }.Select(side => "/Canvas/PanelPlayers/PanelPlayer" + i + "/Content/" + side + "/UsedCardHeap/UsedTraderCard: Image Spice_PlayerTraderCard")))
            .Concat(Enumerable.Range(0, 6).Select(i => "/Canvas/PanelTable/TraderCards/Card" + i + ": Image Spice_TableTraderCard"))
            .Concat(Enumerable.Range(0, 5).Select(i => "/Canvas/PanelTable/ScoreCards/Card" + i + ": Image Spice_TableScoreCard"))
            .Concat(new[] { "/PrefabsManager/Prefabs/tableTraderCard", "/PrefabsManager/Prefabs/tableScoreCard", "/PrefabsManager/Prefabs/handTraderCard", "/PrefabsManager/Prefabs/playerHandTraderCard" }
                .Concat(Enumerable.Range(0, 5).SelectMany(i => new[] { "Right", "Center" }.Select(side => "/Canvas/PanelPlayers/PanelPlayer" + i + "/Content/" + side + "/UsedCardHeap/UsedTraderCard")))
                .Concat(Enumerable.Range(0, 6).Select(i => "/Canvas/PanelTable/TraderCards/Card" + i))
                .Concat(Enumerable.Range(0, 5).Select(i => "/Canvas/PanelTable/ScoreCards/Card" + i))
                .SelectMany(card => Enumerable.Range(0, 9).Select(i => card + "/Region/" + i + ": Image")))
            .Concat(new[] {
                "/Canvas/PanelTable: Spice_PanelTable tableTraderCardList=" + string.Join(",", Enumerable.Range(0, 6).Select(i => "TraderCards/Card" + i)) +
                    " tableScoreCardList=" + string.Join(",", Enumerable.Range(0, 5).Select(i => "ScoreCards/Card" + i)),
                // the top bar: leaving (watch, tutorial, replay) or admitting defeat (two players), whichever the mode offers
                "/Canvas/PanelTop: Spice_PanelTop objectQuit=BtnQuit objectAdmitDefeat=BtnAdmitDefeat",
                "!/Canvas/PanelTop/BtnQuit: Image Button",
                "!/Canvas/PanelTop/BtnAdmitDefeat: Image Button",
                "/Game: Spice_Game panelTop=/Canvas/PanelTop panelTable=/Canvas/PanelTable panelPlayerList=" + string.Join(",", Enumerable.Range(0, 5).Select(i => "/Canvas/PanelPlayers/PanelPlayer" + i)),
            }).ToArray(),
        };

        // Resources prefabs whose components run without anybody asking for them ("Component ...; CHILD: Component ...")
        public static readonly Dictionary<string, string> Prefabs = new Dictionary<string, string>
        {
            ["Prefabs/UI/GlobalListener"] = "GlobalListener ShareSDK GameUISharePopUp",
            ["Prefabs/UI/AudioManager"] = "AudioManager AudioSource",
            ["Prefabs/PKGameItem"] = "PKGameItem",
            ["Prefabs/ChooseGameItem"] = "ChooseGameItem",
            ["Prefabs/CompetitionItem"] = "CompetitionItem",
            ["Prefabs/UI/CheckInOtherGameDlg"] = "CheckInOtherGameDlg",
            ["Prefabs/UI/SetupDlg"] = "SetupDlg prefabChangePassword=@Prefabs/UI/ChangePasswordDlg prefabBindMoblie=@Prefabs/UI/BindMobileDlg prefabBindInvitor=@Prefabs/UI/BindInvitor",
            ["Prefabs/UI/BindMobileDlg"] = "BindMobileDlg phoneNumber=ImageBG/InputField/InputFieldMobileNum codeInput=ImageBG/InputField/VerificationCode",
            ["Prefabs/UI/BindInvitor"] = "BindInvitorDlg; ImageBG/InputField/InputFieldInvitationCode: InputField",
            ["Prefabs/UI/ChangePasswordDlg"] = "ChangePasswordDlg; ImageBG/InputField/InputFieldOldPwd: InputField" +
                "; ImageBG/InputField/InputFieldPwd: InputField; ImageBG/InputField/InputFieldPwdAg: InputField",
            ["Prefabs/UI/BindPhoneSetPwdDlg"] = "BindPhoneSetPwdDlg; ImageBG/InputField/InputFieldPwd: InputField; ImageBG/InputField/InputFieldPwdAg: InputField",
            ["Prefabs/UI/Update"] = "UpdateDlg; ImageBG/Btn/ButtonLater: Button; BtnClose: Button",
            ["Prefabs/UI/FindPwd"] = "FindPwdDlg phoneNumber=ImageBG/InputField/InputFieldMobileNum codeInput=ImageBG/InputField/VerificationCode" +
                "; ImageBG/InputField/InputFieldPwd: InputField; ImageBG/InputField/InputFieldPwdAg: InputField",
            ["Prefabs/UI/Register"] = "RegisterDlg phoneNumber=NavigationBar/InputField/InputFieldMobileNum codeInput=NavigationBar/InputField/VerificationCode" +
                "; NavigationBar/InputField/InputFieldNickname: InputField; NavigationBar/InputField/InputFieldPwd: InputField" +
                "; NavigationBar/InputField/InputFieldPwdAg: InputField; NavigationBar/InputField/InputFieldInvitationCode: InputField",
            ["Prefabs/RoomItem"] = "RoomItem",
            // the economy's dialogs: six diamond packages, the pay-method tip, exchange, gifts, unlocking, the VIP rows, shop cells
            ["Prefabs/UI/ImageCharge"] = "ChargeInfoDlg LoginImageTipPrefab=@Prefabs/UI/LoginImageTip" + string.Concat(Enumerable.Range(0, 6).Select(i => "; Image/ChargeItems/" + i + ": ")),
            ["Prefabs/UI/LoginImageTip"] = "",
            ["Prefabs/UI/StoneExchangeGoldDlg"] = "StoneExchangeGoldDlg inputField=ImageBG/InputField",
            ["Prefabs/UI/NewbieReward"] = "NewbieRewardDlg",
            ["Prefabs/UI/AdReward"] = "AdRewardDlg",
            ["Prefabs/UI/UnlockGameDlg"] = "UnlockGameDlg",
            ["Prefabs/UI/VIPItem"] = "",
            ["Prefabs/UI/ImageTipPrefab"] = "",
            ["Prefabs/SkinInfoItem"] = "SkinInfoItem",
            ["Prefabs/UI/FriendList"] = "FriendListDlg",
            ["Prefabs/UI/FriendChat"] = "FriendChatDlg",
            ["Prefabs/UI/Chat"] = "ChatDlg",
            ["Prefabs/UI/Barrage"] = "BarrageDlg",
            ["Prefabs/UI/ReceiveInviteDlg"] = "ReceiveInviteDlg buttonClose=ButtonClose buttonCancel=ButtonCancel buttonGo=ButtonGo playername=TextName" +
                "; ButtonClose: Button; ButtonCancel: Button; ButtonGo: Button",
            ["Prefabs/UI/Invite"] = "InviteSubDlg; Info/ScrollView: LoopVerticalScrollRect prefabSource.prefabName=Prefabs/InvitePlayerItem SG.InitOnStart" +
                "; Info/ToggleGroup: ToggleGroup; Info/ToggleGroup/Friend: Toggle m_Group=..; Info/ToggleGroup/Recent: Toggle m_Group=.. m_IsOn=false",
            ["Prefabs/InvitePlayerItem"] = "InvitePlayerItemUI Toggle AsyncImageDownload",
            ["Prefabs/UI/ConfirmDlg"] = "ConfirmDlg",
            ["Prefabs/UI/WebViewDlg_New"] = "WebViewDlg_New textTitle=NavBar/Title navBar=NavBar loadingImage=NavBar/Loading; WebView: ",
            ["Prefabs/UI/LoudspeakerInGame"] = "LoudspeakerInGame msgRoot=MsgRoot copy=MsgRoot/Copy btn=ButtonEnterRoom; ButtonEnterRoom: Button",
            // the profile's and the content's dialogs, list cells and comment rows
            ["Prefabs/UI/NicknameChange"] = "NicknameChangeDlg buttonClose=BtnClose buttonGo=BtnGo inputField=ImageBG/InputField diamondCost=DiamondCost; DiamondCost/Text: Text",
            ["Prefabs/UI/ConfirmChangeAvatar"] = "AvatarChangeDlg buttonClose=BtnClose buttonGo=BtnGo preview=Preview diamondCost=Cost; Cost: Text",
            ["Prefabs/UI/SetTitleDlg"] = "SetTitleDlg; ImageBG/Loop Vertical Scroll Rect: LoopVerticalScrollRect prefabSource.prefabName=Prefabs/TitleItemInPK m_Content=Content SG.InitOnStart",
            ["Prefabs/TitleItemInPK"] = "TitleItemInPK textName=Name imgBtn=Button",
            ["Prefabs/TitleItem"] = "TitleItem textName=Name imgBtn=Button",
            ["Prefabs/OtherPlayerItem"] = "OtherPlayerItem AsyncImageDownload; ImageHead: RectangleImage",
            ["Prefabs/UI/GameDetailsDlg"] = "GameDetailsDlg imgIcon=Icon imgCover=Cover txtName=Name txtDetail=Detail txtDescription=Description txtRecommendNum=Recommend/Num"
                + " txtUnRecommendNum=UnRecommend/Num btnStart=BtnStart txtCommentNum=CommentNum inputComment=Comment/Input commentRoot=Comments commentItem=@Prefabs/CommentItem AsyncImageDownload",
            ["Prefabs/CommentItem"] = "; TextName: Text; TextContent: Text; TextTime: Text",
            ["Prefabs/UI/SearchDlg"] = "SearchDlg buttonCleanInput=ImageTop/BtnClean inputSearch=ImageTop/InputSearch m_view=ScrollRect; ScrollRect: ScrollRect m_Content=Viewport/Content LoopListView2"
                + "; ScrollRect/Viewport/Content/GameItem: GameItem m_buttonUI=Button imgIcon=Icon txtName=Name txtDetail=Detail AsyncImageDownload LoopListViewItem2"
                + "; ScrollRect/Viewport/Content/InfoItem: InfoItemUI m_buttonUI=Button AsyncImageDownload LoopListViewItem2; ScrollRect/Viewport/Content/InfoItem/TextName: Text",
            ["Prefabs/UI/WebView"] = "WebViewDlg_New textTitle=NavBar/Title navBar=NavBar loadingImage=NavBar/Loading; WebView: ",
            ["Prefabs/UI/GameOver"] = "GameOverDlg",
            ["Prefabs/UI/LoadReplay"] = "LoadReplay",
            ["Prefabs/UI/Replay"] = "ReplayDlg",
            ["Prefabs/AchievementItem"] = "AchievementItem achName=TextName content=TextContent title=TextReward progress=TextProgress btn=ButtonGet icon=ImageReward progressBar=ProgressBar",
            ["Prefabs/RankItem"] = "RankItem AsyncImageDownload; TextName: Text; TextNum: Text; TextScore: Text; ImageHead: Image; ImageCup: Image",
            ["Prefabs/RecordInfoItem"] = "RecordInfoItem Image; ButtonStore: Image Button; ImageStatus: Image; TextDate: Text; TextNewList: Text; TextHotList: Text" +
                string.Concat(Enumerable.Range(0, 5).Select(i => "; Rows/" + i + "/TextName: Text; Rows/" + i + "/TextScore: Text; !Rows/" + i + "/ImageMe: Image")),
            ["Prefabs/RecommendRecordItem"] = "RecommendRecordItem imgBg=ImageBg imgIcon=ImageIcon imgPlayerHeader1=Player1/ImageHead imgPlayerHeader2=Player2/ImageHead" +
                " imgResult1=Player1/ImageResult imgResult2=Player2/ImageResult txtTitle=TextTitle txtDate=TextDate txtPlayerName1=Player1/TextName" +
                " txtPlayerName2=Player2/TextName txtStanding1=Player1/TextStanding txtStanding2=Player2/TextStanding txtInfo=TextInfo" +
                "; Player1/ImageHead: RectangleImage AsyncImageDownload; Player2/ImageHead: RectangleImage AsyncImageDownload",
            ["Prefabs/UI/WatchShareRelayDlg"] = "WatchShareRelayDlg TextBy=TextBy Icon=Icon Time=Time Name=Name",
            // a hexagon of the Catan board: its dice number and the robber; a corner (village, city) and a side (road) to build on
            ["CatanIsland/Hexagon"] = "Image Button; Num: Text; !Robber: Image",
            ["CatanIsland/Corner"] = "Image Button",
            ["CatanIsland/Side"] = "Image Button",
            ["Bricks/Dish"] = "Bricks.DishControl; 0/0: ; 0/1: ; 0/2: ; 0/3: ",
            // a park map: its sixteen squares row by row (child 0/0), a 4x4 grid 0.62 apart (maps are put 2.48 apart) from the first square at the map's place
            ["BearsPark/Map"] = "BearsPark_MapControl; 0: EventTrigger" + string.Concat(Enumerable.Range(0, 16).Select(i => "; 0/0/" + i + ": BearsPark_MapPiceControl RectTransform anchoredPosition="
                + new[] { "0", "0.62", "1.24", "1.86" }[i % 4] + "," + new[] { "0", "-0.62", "-1.24", "-1.86" }[i / 4])),
            // a park card: its body (child 0), and the Sure and Cancel buttons that the held card shows when they apply
            ["BearsPark/ParkCard"] = "BearsPark_CardControl; 0: SpriteRenderer EventTrigger; 0/0: ; 0/1: ; !btn_Sure: EventTrigger; !btn_Cancel: EventTrigger",
        };

        // "Class.field" -> how many elements a serialized array that no scene line fills holds
        public static readonly Dictionary<string, int> Lengths = new Dictionary<string, int>
        {
            ["Cita_SpriteManager.heroSprites"] = 9,
            ["CatanIsland.GameControl.countNums"] = 10, ["CatanIsland.GameControl.hexagonSprites"] = 6,
            ["CatanIsland.GameControl.villageSprites"] = 4, ["CatanIsland.GameControl.citySprites"] = 4, ["CatanIsland.GameControl.roadSprites"] = 4,
            ["Cita_SpriteManager.cardSprites"] = 30,
            ["Spice_SpriteManager.traderCardDesign"] = 45,
            ["Spice_SpriteManager.scoreCardDesign"] = 36,
            ["Art_PanelTable.objectBidPos"] = 3,
            ["PanelBuyStock.stocks"] = 4, ["PanelBuyStock.nums"] = 4, ["PanelBuyStock.prices"] = 4,
            ["PanelSelectStock.stockStatus"] = 4, ["PanelSelectStock.stockSelected"] = 4, ["PanelShipSetPoint.textSteps"] = 3,
            ["PanelNavigatorMoveShip.textPoint"] = 3, ["PanelNavigatorMoveShip.textCurrentPoint"] = 3,
            ["PanelNavigatorMoveShip.objectTextArrivePort"] = 3, ["PanelNavigatorMoveShip.objectPoint"] = 3,
            ["PanelNavigatorMoveShip.shipIcon"] = 3, ["PanelPirateBoardAction.pirateBoardShip"] = 3,
            ["PanelPirateRobberyAction.imageSeaport"] = 3, ["PanelPirateRobberyAction.imageWreck"] = 3,
            ["PanelPirateRobberyAction.gameObjectShip"] = 3, ["PanelPirateRobberyAction.shipIcon"] = 3,
            ["PanelPutPartnerToShip.imagePosition"] = 4, ["PirateBoardShip.imagePosition"] = 4,
            ["PanelUserInfo.textStockNums"] = 4,
            ["CCS_GameEndDlg.textAwards"] = 3,
            ["PanelMortgageStock.textStockHoldNum"] = 4, ["PanelMortgageStock.textStockMortgageNum"] = 4,
            ["PanelMortgageStock.imagStatus"] = 4, ["PanelGoods.goodsObjects"] = 4,
            ["Bricks.GameControl.homeInfos"] = 4, ["Bricks.GameControl.playersName"] = 4, ["Bricks.GameControl.homePositions"] = 7,
            ["Bricks.GameControl.homeWatchPoints"] = 7, ["Bricks.GameControl.playerPositions"] = 7, ["Bricks.GameControl.aims"] = 7,
            ["Bricks.GameControl.dishPositions"] = 18, ["Bricks.GameControl.view_showBoard_Lines"] = 5,
            ["BearsPark_MapControl.theResoucesSpriteRender"] = 16, ["BearsPark_MapChooseControl.theResourcesImage"] = 16, ["BearsPark_MapControl.chooseSides"] = 4,
            ["Gizmos_PayBallsControl.btn_changes"] = 4, ["Gizmos_PayBallsControl.btn_doubles"] = 4, ["Gizmos_PayBallsControl.btn_chooseBalls"] = 3,
            ["Gizmos_PayBallsControl.btn_chooseViewBalls"] = 4, ["Gizmos_PayBallsControl.sprite_balls"] = 4, ["Gizmos_PayBallsControl.text_blackNums"] = 2,
            ["Gizmos_PayBallsControl.text_blueNums"] = 2, ["Gizmos_PayBallsControl.text_yellowNums"] = 2, ["Gizmos_PayBallsControl.text_redNums"] = 2,
            // a card's skill icon (skillType, at most 66) and score stars: one a point (at most 8), and star 8 that a full-colour card lights
            ["Gizmos_GameControl.cardSkillSprites"] = 67, ["Gizmos_CardControl.stars"] = 9,
        };

        /// <summary>
        /// Registers everything in one pass. The order is array lengths, one builder per scene, the
        /// NotInScenes names, two Dominion lengths, one builder per Prefabs entry, and finally
        /// MrJack's prefabs. Only builders are registered; the table lines are read when a builder
        /// runs.
        /// </summary>
        public static void Register()
        {
            // Each pair goes to the host as written, its key keeping any namespace, such as
            // CatanIsland.GameControl.countNums with 10.
            foreach (KeyValuePair<string, int> length in Lengths) EngineHost.SetPlaceholderLength(length.Key, length.Value);
            foreach (KeyValuePair<string, string[]> scene in Scenes)
            {
                // The lambda captures this scene's own finished array. For Hall that already
                // includes the option-group buttons and 2v2 seats appended with Concat, since
                // every entry ends in ToArray. RoomMode:3, for example, adds buttons 0, 1 and 2.
                string[] lines = scene.Value;
                EngineHost.RegisterScene(scene.Key, () => Build(lines));
            }
            // the game-over panel is made from its prefab when the game ends; scenes don't hold one
            EngineHost.NotInScenes.Add("GameOver");
            // a Dominion card's face ("front") is only ever the card prefab's own child, or one lifted out while dragged
            EngineHost.NotInScenes.Add("front");
            // the shop panel is the Shop scene's own: the other scenes' canvases hold none
            EngineHost.NotInScenes.Add("Shop");
            // the main panel's dialog root is the Login scene's only: the code looks for it to know where it is
            EngineHost.NotInScenes.Add("ReUseUI");
            // the info page's ad carousel is an item its list makes; the scene holds none
            EngineHost.NotInScenes.Add("Ads(Clone)");
            // Dominion's end panel: a row for each of at most 4 players, and the 3 awards (exp, gold, standing)
            EngineHost.SetPlaceholderLength("Dominion_GameEndController.players", 4);
            EngineHost.SetPlaceholderLength("Dominion_GameEndController.textAwards", 3);
            // Each Prefabs key is the resource path, and its last segment becomes the root's name:
            // "Prefabs/UI/Register" makes a root named Register, "BearsPark/Map" one named Map.
            // Scene lines use the same keys after @, as in prefabRegist=@Prefabs/UI/Register.
            foreach (KeyValuePair<string, string> prefab in Prefabs)
            {
                // name and components are declared inside the loop, so each lambda keeps its own
                // pair rather than the last entry's.
                string name = prefab.Key.Substring(prefab.Key.LastIndexOf('/') + 1), components = prefab.Value;
                EngineHost.RegisterResource(prefab.Key, () => MakePrefab(name, components));
            }
            // MrJack's hand-built prefabs are registered after the table-driven ones.
            MrJack_Prefabs.Register();
        }

        static void Build(string[] lines)
        {
            // Objects marked '!' are only collected here and switched off after the last line.
            // Until then, later lines can still reach and wire them. The '!' also holds when
            // another line names the same path without it: Hall's "/Canvas/Personal: PersonalDlg
            // userData=..." follows "!/Canvas/Personal: PersonalDlg", and the page still ends
            // inactive.
            var inactive = new List<GameObject>();
            foreach (string line in lines)
            {
                // The first colon ends the path, so a path can hold no colon while the values
                // after it can, such as Art's siblingCurve=0:0,0.5:0.75,1:0. A line without a
                // colon makes Substring throw.
                int colon = line.IndexOf(':');
                string path = line.Substring(0, colon).Trim();
                // Only a leading '!' counts, and it is stripped before lookup, so "!/Canvas/Room"
                // and "/Canvas/Room" name one object.
                bool active = !path.StartsWith("!");
                // Make creates every missing parent. Manila's seat lines therefore need no lines
                // for their parents: seat 12 (not below 11, not 14 or more) lands under
                // /Game/Goods/stock1, beside that stock's Goods component.
                GameObject go = Make(path.TrimStart('!'));
                // An empty component list, as in "/Canvas/UIRoot/PopWindow: ", just makes the
                // object and any missing parents.
                Fill(go, line.Substring(colon + 1));
                if (!active) inactive.Add(go);
            }
            foreach (GameObject go in inactive) go.SetActive(false);
        }

        // "Component field=PATH Component ..." on one object
        static void Fill(GameObject go, string components)
        {
            // last is the component that a field=VALUE token applies to: the nearest class named
            // before it. In "LLPlayer RectTransform anchoredPosition=-600,-300 BoxCollider2D
            // size=200,200" the position goes to the RectTransform and the size to the
            // BoxCollider2D. A field before any class reaches Wire with a null component and
            // fails.
            Component last = null;
            var named = new List<Type>();
            // Tokens split on spaces, with runs of spaces ignored, so a value can hold no space.
            // Paths with spaces, like Loop Vertical Scroll Rect, appear only left of the colon,
            // where the line's path is read.
            foreach (string name in components.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = name.IndexOf('=');
                // An = at index 1 or later makes the token a field. Anything else is a class name,
                // and FindType throws on one no searched assembly has, which fails the build at
                // that line.
                if (eq > 0) { Wire(last, name.Substring(0, eq), name.Substring(eq + 1), go); continue; }
                Type type = FindType(name);
                // a class named twice on a line is on the object twice
                last = (named.Contains(type) ? null : go.GetComponent(type)) ?? go.AddComponent(type);
                // named starts empty on each line. A later line for an object that already carries
                // the class, like Login's second "/Canvas/UIRoot: UIRootManager", gets the
                // existing component and adds its fields to it. Within a line such as "CanvasGroup
                // AudioSource AudioSource", fields after the second name go to the second source.
                named.Add(type);
                // a sprite renderer of the scene shows its (blank) art
                if (last is SpriteRenderer renderer && renderer.sprite == null)
                    renderer.sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            }
        }

        /// <summary>
        /// Sets one field=VALUE on component, reading VALUE by the target's type in this order: a
        /// nested plain class, a Vector2 property where no field exists, an array, a List, a
        /// Vector2 field, an AnimationCurve, an enum or IConvertible value, and finally an object
        /// reference through Target. Relative paths start at from, the object the line describes.
        /// </summary>
        static void Wire(Component component, string field, string path, GameObject from)
        {
            object owner = component;
            // field.member=VALUE sets a plain value inside a serialized field (e.g. a list's prefabSource.prefabName)
            string[] names = field.Split('.');
            // Walks every dotted name but the last. For prefabSource.prefabName=Prefabs/PKGameItem
            // it steps into prefabSource, making one with its parameterless constructor if it is
            // null, then sets prefabName on that object. verticalValues.avatar=ImageVBg/Avatar
            // does the same for an object field inside a plain class.
            for (int i = 0; i < names.Length - 1; i++)
            {
                var outer = FieldOf(owner.GetType(), names[i]);
                // A name that neither the class nor its bases declare throws with the class's name
                // and stops the build at that line.
                if (outer == null) throw new ArgumentException(owner.GetType().Name + " has no field " + names[i]);
                // a serialized plain class is always there in Unity
                if (outer.GetValue(owner) == null) outer.SetValue(owner, Activator.CreateInstance(outer.FieldType));
                owner = outer.GetValue(owner);
            }
            // A real field wins. Only without one is a Vector2 property of that name tried, which
            // is how RectTransform anchoredPosition=1334,1334 and BoxCollider2D size=200,200 are
            // set; any other unknown name throws on the next lines.
            var info = FieldOf(owner.GetType(), names[names.Length - 1]);
            // an engine component's vector (a RectTransform's anchoredPosition, a collider's size) takes x,y
            var vector = owner.GetType().GetProperty(names[names.Length - 1]);
            // x and y come from the first two comma parts; more are ignored and fewer throw.
            // BearsPark/Map's square 6 builds anchoredPosition=1.24,-0.62: column 6 % 4 = 2, row 6
            // / 4 = 1.
            if (info == null && vector?.PropertyType == typeof(Vector2)) { vector.SetValue(owner, new Vector2(Number(path.Split(',')[0]), Number(path.Split(',')[1]))); return; }
            if (info == null) throw new ArgumentException(owner.GetType().Name + " has no field " + field);
            if (info.FieldType.IsArray)
            {
                // field=PATH,PATH,... : one element a path
                string[] paths = Paths(path, from);
                // The length is the number of parts, so Prefab_Cards, built from nineteen
                // @BearsPark/ParkCard entries, gets 19 elements.
                Array array = Array.CreateInstance(info.FieldType.GetElementType(), paths.Length);
                for (int i = 0; i < paths.Length; i++) array.SetValue(Target(info.FieldType.GetElementType(), paths[i], from), i);
                // The new array replaces whatever the field held; nothing from a previous value
                // survives.
                info.SetValue(owner, array);
                return;
            }
            // Only List<T> is handled; other collection types fall through to the later branches.
            if (info.FieldType.IsGenericType && info.FieldType.GetGenericTypeDefinition() == typeof(List<>))
            {
                // the same for a list
                var list = (System.Collections.IList)Activator.CreateInstance(info.FieldType);
                // The element type decides how each part is read. UnityEngine.Object elements go
                // through Target, as for arrays. Any other element is built by its constructor
                // taking the part as one string, so XPDropdown's player filter gets ten options
                // from its ten comma parts.
                Type element = info.FieldType.GetGenericArguments()[0];
                // a list of plain values (a dropdown's options) takes each one's text
                foreach (string each in Paths(path, from)) list.Add(typeof(UnityEngine.Object).IsAssignableFrom(element) ? Target(element, each, from) : Activator.CreateInstance(element, each));
                // The new list replaces the field's value.
                info.SetValue(owner, list);
                return;
            }
            // a vector takes X,Y and a curve its keys TIME:VALUE,TIME:VALUE...
            if (info.FieldType == typeof(Vector2)) { info.SetValue(owner, new Vector2(Number(path.Split(',')[0]), Number(path.Split(',')[1]))); return; }
            // One key per comma part, each TIME:VALUE. positionCurve=0:0,1:1 gives keys (0,0) and
            // (1,1); siblingCurve=0:0,0.5:0.75,1:0 gives three keys, rising to 0.75 at 0.5 and
            // back to 0.
            if (info.FieldType == typeof(AnimationCurve)) { info.SetValue(owner, new AnimationCurve(path.Split(',').Select(key => new Keyframe(Number(key.Split(':')[0]), Number(key.Split(':')[1]))).ToArray())); return; }
            // The vector and curve checks must stay above this branch. Neither type is a
            // UnityEngine.Object, and Convert.ChangeType cannot make either from text.
            if (!typeof(UnityEngine.Object).IsAssignableFrom(info.FieldType))
            {
                // Enums accept a member name or number. Other plain types go through
                // Convert.ChangeType with the invariant culture: coinnum=36 becomes the int 36,
                // m_IsOn=false a bool, and m_Text=0 the string "0". A value its type cannot parse
                // throws.
                info.SetValue(owner, info.FieldType.IsEnum ? Enum.Parse(info.FieldType, path) : Convert.ChangeType(path, info.FieldType, System.Globalization.CultureInfo.InvariantCulture));
                return;
            }
            // What remains is an object reference, resolved by Target for the field's own type.
            info.SetValue(owner, Target(info.FieldType, path, from));
        }

        /// <summary>
        /// The invariant culture keeps the dot as the decimal separator, so 0.62 parses the same on
        /// machines whose locale uses a comma.
        /// </summary>
        static float Number(string text) => float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);

        // a serialized field of the class or of a base class (private ones of a base too: a Dropdown's under an XPDropdown)
        static System.Reflection.FieldInfo FieldOf(Type type, string name)
        {
            // GetField with NonPublic returns private fields only of the type asked, not of its
            // bases, so the loop asks each class up the chain. The first class declaring the name
            // wins, so a derived field hides a base one of the same name. XPDropdown's
            // m_CaptionText and m_Options are found on its Dropdown base this way.
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            for (; type != null; type = type.BaseType)
            {
                var info = type.GetField(name, flags);
                if (info != null) return info;
            }
            // Returning null rather than throwing lets Wire try a Vector2 property before it
            // reports the name as unknown.
            return null;
        }

        static string[] Paths(string path, GameObject from)
        {
            if (!path.EndsWith("/*")) return path.Split(',');
            string parent = path.Substring(0, path.Length - 2);
            return Make(parent, from).transform.Cast<Transform>().Select(child => parent + "/" + child.name).ToArray();
        }

        static object Target(Type type, string path, GameObject from)
        {
            // an empty element is a slot the scene leaves unset
            if (path.Length == 0) return null;
            // @PATH is the Resources asset at PATH
            if (path.StartsWith("@") && !(type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))) return Resources.Load(path.Substring(1), type);
            // For GameObject and component types an @ value is loaded as a GameObject; the cast
            // throws if the asset is anything else. Values such as Prefab_dish=@Bricks/Dish use
            // the same keys as the Prefabs table.
            GameObject target = path.StartsWith("@") ? (GameObject)Resources.Load(path.Substring(1)) : Make(path, from);
            if (type == typeof(GameObject)) return target;
            if (type == typeof(Transform)) return target.transform;
            // A component the object lacks is added, so a field wanting a Text on a path no line
            // gave one still gets a fresh Text there. On a loaded asset the component goes on the
            // asset's root.
            return target.GetComponent(type) ?? target.AddComponent(type);
        }

        // PATH from the scene's roots when it starts with '/', else under the object
        static GameObject Make(string path, GameObject from)
        {
            // A leading slash switches to the scene-root lookup, so panelTop=/Canvas/PanelTop on
            // the /Game line reaches the canvas, not a child of Game.
            if (path.StartsWith("/")) return Make(path);
            Transform parent = from.transform;
            // Each part is looked up with Transform.Find under the current parent and made there,
            // at the parent's origin, when Find returns null. A relative path like
            // TopRoot/playerInfo/TextTitle thus makes its missing links on the way, and the last
            // one is returned.
            foreach (string part in path.Split('/'))
            {
                Transform found = parent.Find(part);
                if (found == null)
                {
                    found = new GameObject(part).transform;
                    found.SetParent(parent, false);
                }
                parent = found;
            }
            return parent.gameObject;
        }

        /// <summary>
        /// Finds or makes an absolute path. The first part is matched by name against
        /// EngineHost.Roots, each later part with Transform.Find below the previous one, and every
        /// missing link is made.
        /// </summary>
        static GameObject Make(string path)
        {
            Transform parent = null;
            // Trim('/') drops the leading slash, so /Canvas/GameTop yields Canvas, then GameTop.
            foreach (string part in path.Trim('/').Split('/'))
            {
                Transform found = parent != null ? parent.Find(part)
                    : EngineHost.Roots.Select(r => r.transform).FirstOrDefault(r => r.name == part);
                if (found == null)
                {
                    found = new GameObject(part).transform;
                    // A new first part is made without a parent, at the top level; later parts go
                    // under the object just found or made.
                    if (parent != null) found.SetParent(parent, false);
                }
                parent = found;
            }
            return parent.gameObject;
        }

        /// <summary>
        /// Builds one Resources prefab from its entry. The text before the first ';' fills the
        /// root, and each later part is "CHILD/PATH: Component ..." relative to the root. "RankItem
        /// AsyncImageDownload; TextName: Text" gives a root with two components and a TextName
        /// child holding a Text. An empty entry, like LoginImageTip's, makes a bare named root, and
        /// CommentItem's leading ';' leaves its root without components.
        /// </summary>
        static UnityEngine.Object MakePrefab(string name, string components)
        {
            GameObject prefab = new GameObject(name);
            string[] parts = components.Split(';');
            // Root fields are wired as in scenes, with the prefab root as the starting object, so
            // SetupDlg's prefabChangePassword=@Prefabs/UI/ChangePasswordDlg also resolves through
            // Target.
            Fill(prefab, parts[0]);
            // "; CHILD/PATH: Component ..." builds a child of the prefab ("; !CHILD/PATH: ..." an inactive one)
            foreach (string child in parts.Skip(1))
            {
                // As in scene lines, the first colon ends the path; a part without one throws.
                int colon = child.IndexOf(':');
                string path = child.Substring(0, colon).Trim();
                GameObject go = Make(path.TrimStart('!'), prefab);
                Fill(go, child.Substring(colon + 1));
                // Unlike Build, a child is switched off right after its own part. Later parts can
                // still make and fill objects beneath it, since Transform.Find also finds inactive
                // children, as with RecordInfoItem's hidden Rows/i/ImageMe markers.
                if (path.StartsWith("!")) go.SetActive(false);
            }
            return prefab;
        }

        /// <summary>
        /// Resolves a class name from a component list. Three assemblies are searched, holding
        /// SplashCtrl, GameObject and the ShareSDK class. Each is tried first by exact full name,
        /// then for any type whose full name ends in a dot plus the name. Short names are found by
        /// suffix, but names shared by several classes must be written in full:
        /// CatanIsland.GameControl, since bare GameControl would take whichever one comes first.
        /// </summary>
        public static Type FindType(string name)
        {
            foreach (System.Reflection.Assembly assembly in new[] { typeof(SplashCtrl).Assembly, typeof(GameObject).Assembly, typeof(cn.sharesdk.unity3d.ShareSDK).Assembly })
            {
                // The dot makes the suffix match a whole last segment, so Control does not match
                // GameControl. A miss on the exact name scans every type the assembly lists.
                Type type = assembly.GetType(name) ?? assembly.GetTypes().FirstOrDefault(t => t.FullName.EndsWith("." + name));
                if (type != null) return type;
            }
            // A name found in none of the three throws, and Fill lets that fail the build.
            throw new ArgumentException("no class " + name);
        }
    }
}
