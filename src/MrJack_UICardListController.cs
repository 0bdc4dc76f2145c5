/*
 * Drives the two sliding card panels: the role card list, which the player can hide or show with
 * two toggle buttons, and the innocent card list, which game flow moves in and out. Most game-flow
 * moves report completion through the map script's EndMessageExcute. A game-flow hide of the role
 * list instead sets MrJack_RoleCard.HideRoleCardListEnd, and moves started by a button skip both,
 * which the click flags track. The Jack reveal is a chain: a one-second wait, the innocent list
 * sliding away, a reveal object built from prefabs, then a tween sequence that flies the Jack card
 * into the map's left bar. The dealing methods destroy and re-instantiate the role cards and
 * register each one with the right bar in order.
 */
using DG.Tweening;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MrJack_UICardListController : MonoBehaviour {
    private static MrJack_UICardListController _instance;
    /// <summary>
    /// Binds lazily, with double-checked locking, to the card list panel that already exists under
    /// PanelTop rather than creating one. On first access it also caches the RoleCardList and
    /// InnocentCardList children and their scripts, overwriting whatever the public fields held.
    /// </summary>
    public static MrJack_UICardListController Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        // The panel may carry its plain name or the (Clone) suffix Unity gives
                        // instantiated prefabs. If neither is found, role_card_panel stays null
                        // and the GetComponent call below throws.
                        Transform role_card_panel = MrJack_PanelMainUIController.Instance.PanelTop.transform.Find("UICardListPanel");
                        if (role_card_panel == null)
                        {
                            role_card_panel = MrJack_PanelMainUIController.Instance.PanelTop.transform.Find("UICardListPanel(Clone)");
                        }
                        _instance = role_card_panel.GetComponent<MrJack_UICardListController>();
                        _instance._roleCardList = _instance.transform.Find("RoleCardList").gameObject;
                        _instance._roleCardListScript = _instance._roleCardList.GetComponent<MrJack_RoleCardList>();
                        _instance._innocentCardList = _instance.transform.Find("InnocentCardList").gameObject;
                        _instance._innocentCardListScript = _instance._innocentCardList.GetComponent<MrJack_InnocentCardList>();
                    }
                    return _instance;
                }
            }
            else
            {
                return _instance;
            }
        }
    }
    private static readonly object lockHelper = new object();

    public GameObject _innocentCardList;
    public GameObject _roleCardList;
    public MrJack_InnocentCardList _innocentCardListScript;
    public MrJack_RoleCardList _roleCardListScript;

    /// <summary>
    /// The click handlers and the tween callbacks swap these two toggle buttons. ShowBtn and
    /// HideBtn also reparent them between this panel and the mask panel.
    /// </summary>
    public Button _hideRoleCardListBtn;
    public Button _showRoleCardListBtn;

    //回合结束角色卡片列表的位置
    private Vector3 _hidePosition;
    //点击隐藏按钮
    private bool _clickBtnToHide;
    //点击显示按钮
    private bool _clickBtnToShow;
    //隐藏动画是否正在播放
    private bool _hideIsPlaying;
    //显示动画是否正在播放
    private bool _showIsPlaying;

    public MrJack_UICardListController() {

    }

    void Start () {
        _hideRoleCardListBtn.onClick.AddListener(HideRoleCardListBtnClick);
        _showRoleCardListBtn.onClick.AddListener(ShowRoleCardListBtnClick);

        // The role list's position at Start is taken as its hidden position, so the list must
        // begin off screen. HideRoleCardList tweens back to this point and compares against it to
        // detect an already hidden list.
        _hidePosition = _roleCardListScript.transform.localPosition;
    }

    //点击隐藏卡片列表按钮
    private void HideRoleCardListBtnClick()
    {
        // The click sound plays even when the click is then ignored. A click during either
        // animation is dropped so it cannot start a second tween over a running one, but the
        // playing flags only turn true once a tween's OnStart has run.
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        if (_hideIsPlaying || _showIsPlaying) {
            return;
        }
        _hideRoleCardListBtn.gameObject.SetActive(false);
        _showRoleCardListBtn.gameObject.SetActive(true);

        // Marks this hide as player-driven, so that on completion HideRoleCardList brings up the
        // show button instead of hiding both buttons and setting HideRoleCardListEnd.
        _clickBtnToHide = true;

        HideRoleCardList();
    }

    //点击显示卡片列表按钮
    private void ShowRoleCardListBtnClick()
    {
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        if (_hideIsPlaying || _showIsPlaying) {
            return;
        }
        _hideRoleCardListBtn.gameObject.SetActive(true);
        _showRoleCardListBtn.gameObject.SetActive(false);

        // Marks this show as player-driven, so that ShowRoleCardList's completion skips
        // EndMessageExcute.
        _clickBtnToShow = true;

        ShowRoleCardList();
    }

    void Update() {
    }

    //显示无辜者牌列表
    public void ShowInnocentCardList() {
        // Slides the innocent list to its parent's origin over one second, then reports to the map
        // script. HideInnocentCardList below is the same move to y = -950.
        _innocentCardList.transform.DOLocalMove(new Vector3(0, 0, 0), 1).OnComplete(() => {
            MrJack_GameDefaultManager.Instance._mapScript.EndMessageExcute();
        });
    }

    //隐藏无辜者牌列表
    public void HideInnocentCardList() {
        _innocentCardList.transform.DOLocalMove(new Vector3(0, -950, 0), 1).OnComplete(() => {
            MrJack_GameDefaultManager.Instance._mapScript.EndMessageExcute();
        });
    }

    //选择了杰克后隐藏无辜者牌列表
    public void ChooseJackFinishHideInnocentCardList() {
        // The chain runs RemoveAnimationStart, RemoveInnocentCardList, RemoveJackCardCoroutine and
        // SequenceCallBack in turn. Only SequenceCallBack calls EndMessageExcute, once, at the
        // very end.
        StartCoroutine(RemoveAnimationStart());
    }

    IEnumerator RemoveAnimationStart() {
        yield return new WaitForSeconds(1);

        MrJack_InnocentCardList innocentCardListScript = Instance._innocentCardList.GetComponent<MrJack_InnocentCardList>();

        // The chosen Jack's card is removed from the innocent list before the list slides away.
        innocentCardListScript.RemoveChooseCard(MrJack_GameDefaultManager.Instance._jackChessUnitKind);

        // OnKill is used rather than OnComplete. With DOTween's default auto-kill it fires when
        // the tween finishes, and it would also fire if the tween were killed early, so the reveal
        // still goes on.
        _innocentCardList.transform.DOLocalMove(new Vector3(0, -950, 0), 1).OnKill(RemoveInnocentCardList);
    }

    //移动无辜者牌列表
    private void RemoveInnocentCardList() {
        // The object and card get fixed names because RemoveJackCardCoroutine and SequenceCallBack
        // find them again through the paths ShowJackObj and ShowJackObj/JackCard.
        GameObject mNewObj = GameObject.Instantiate(MrJack_GameResourcesManager.Instance().GetPrefab("ShowJackObj"));
        mNewObj.transform.SetParent(Instance.transform, false);
        mNewObj.name = "ShowJackObj";

        Text showJackText = mNewObj.transform.Find("Title/Text").GetComponent<Text>();

        GameObject mNewCard = GameObject.Instantiate(MrJack_GameResourcesManager.Instance().GetInnocentCardPrefab(MrJack_GameDefaultManager.Instance._jackChessUnitKind.ToString()));
        mNewCard.transform.SetParent(mNewObj.transform, false);
        mNewCard.name = "JackCard";

        // Only the inspector role sees the card face and the suspect's name. Every other role sees
        // the card back and a neutral message.
        if (MrJack_GameDefaultManager.Instance._roleKind == ROLE_KIND.INSPECTOR) {
            mNewCard.transform.Find("back").gameObject.SetActive(false);
            mNewCard.transform.Find("front").gameObject.SetActive(true);

            string mChineseName = MrJack_GameMainLogic.ReturnChineseName(MrJack_GameDefaultManager.Instance._jackChessUnitKind);
            showJackText.text = "杰克就是，" + mChineseName;
        }
        else {
            mNewCard.transform.Find("back").gameObject.SetActive(true);
            mNewCard.transform.Find("front").gameObject.SetActive(false);
            showJackText.text = "对手选择完毕！";
        }

        StartCoroutine(RemoveJackCardCoroutine());
    }

    IEnumerator RemoveJackCardCoroutine() {
        // After 1.5 s the card flies to the JackRole slot in the left bar over 1.5 s. Inserted at
        // time 0, it also shrinks to 0.42 scale during the first 0.5 s, so the appended callback
        // fires about 1.5 s after the sequence starts.
        yield return new WaitForSeconds(1.5f);
        Transform showJackObjTrans = Instance.transform.Find("ShowJackObj");
        Transform jackCardTrans = showJackObjTrans.Find("JackCard");
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(jackCardTrans.DOMove(MrJack_GameDefaultManager.Instance._mapScript._left_bar.Find("JackCard/JackRole").position, 1.5f));
        mySequence.Insert(0, jackCardTrans.DOScale(new Vector3(0.42f, 0.42f, 1), 0.5f));
        mySequence.AppendCallback(SequenceCallBack);
    }

    private void SequenceCallBack() {
        Transform showJackObjTrans = transform.Find("ShowJackObj");
        Transform jackCardTrans = showJackObjTrans.Find("JackCard");
        // The card is moved out of ShowJackObj before that object is destroyed, which is what
        // keeps it alive. Reparenting with worldPositionStays false and zeroing localPosition
        // centres it in the slot.
        jackCardTrans.SetParent(MrJack_GameDefaultManager.Instance._mapScript._left_bar.Find("JackCard/JackRole"), false);
        jackCardTrans.localPosition = new Vector3(0, 0, 0);
        Destroy(transform.Find("ShowJackObj").gameObject);
        MrJack_GameDefaultManager.Instance._mapScript.EndMessageExcute();
    }

    //显示角色卡片列表
    public void ShowRoleCardList() {
        // _showIsPlaying is raised in OnStart, when DOTween begins the tween, and lowered on
        // completion, and the click handlers check it. Both click flags are cleared here,
        // including a _clickBtnToHide left set by an uninterrupted player hide.
        _roleCardList.transform.DOLocalMove(Vector3.zero, 1).OnComplete(() => {
            if (!_clickBtnToShow) {
                MrJack_GameDefaultManager.Instance._mapScript.EndMessageExcute();
            }
            ShowBtn(_hideRoleCardListBtn);
            HideBtn(_showRoleCardListBtn);
            _clickBtnToHide = false;
            _clickBtnToShow = false;
            _showIsPlaying = false;
        }).OnStart(() => {
            _showIsPlaying = true;
        });
    }

    //隐藏角色列表
    public void HideRoleCardList()
    {
        //如果动画还在播放，则停止
        if (_hideIsPlaying) {
            // A call made while a hide tween runs starts no second tween and leaves the running
            // one going. Clearing the flag makes that tween's completion take the second branch
            // below, which hides both buttons and sets HideRoleCardListEnd, even if a player click
            // started the tween.
            _hideIsPlaying = false;
            return;
        }
        //如果卡片列表已经到隐藏位置的话，则不重复执行动画
        if (_roleCardList.transform.localPosition == _hidePosition) {
            // If the list is already hidden, for example after a player hide, no tween runs: both
            // buttons go away and the end flag is set at once. Unity's Vector3 == compares
            // approximately, so tiny float drift still counts as hidden.
            HideBtn(_showRoleCardListBtn);
            HideBtn(_hideRoleCardListBtn);

            MrJack_RoleCard.HideRoleCardListEnd = true;
            
            return;
        }

        // The first branch is a player hide that ran uninterrupted and only swaps to the show
        // button. The second covers game-flow hides, where _clickBtnToHide is false, and hides
        // whose flag a second call cleared.
        _roleCardList.transform.DOLocalMove(_hidePosition, 1).OnComplete(() => {
            if (_clickBtnToHide && _hideIsPlaying) {
                _hideIsPlaying = false;
                ShowBtn(_showRoleCardListBtn);
                HideBtn(_hideRoleCardListBtn);
            }
            else {
                _hideIsPlaying = false;
                HideBtn(_showRoleCardListBtn);
                HideBtn(_hideRoleCardListBtn);

                if (_clickBtnToHide) {
                    _clickBtnToHide = false;
                }
                
                MrJack_RoleCard.HideRoleCardListEnd = true;
            }
        }).OnStart(() => {
            _hideIsPlaying = true;
        });

    }

    //偶数天，卡片发牌（1,3,5）应该显示为背面，（0,2）显示正面
    public void EvenRoundDealCards() {
        // Flips the existing cards in place rather than rebuilding them. Each card in
        // _evenRoundCardList is found under CardList by its enum name; a missing child makes Find
        // return null and the .gameObject access throw.
        Transform cardList = transform.Find("RoleCardList/CardList");
        foreach (ChessUnitKind role in MrJack_GameDefaultManager.Instance._evenRoundCardList) {
            string mCardName = role.ToString();
            GameObject front = cardList.Find(mCardName + "/front").gameObject;
            GameObject back = cardList.Find(mCardName + "/back").gameObject;

            front.SetActive(true);
            back.SetActive(false);

            Button mBackButton = back.GetComponent<Button>();
            mBackButton.interactable = false;
            Button mFrontButton = front.GetComponent<Button>();
            mFrontButton.interactable = true;
        }
        ShowRoleCardList();
    }

    //奇数天，发牌角色排前面，不能显示角色牌正面
    public void ShowAllocatedRoleCardList() {
        // Right-bar slots are numbered across both lists. With four odd-round cards, those take
        // slots 0 to 3 and the even-round cards continue from 4.
        int mCardPos = 0;
        Transform cardList = transform.Find("RoleCardList/CardList");

        //删除角色卡片列表的卡片
        foreach (Transform card in cardList) {
            // Destroy is deferred to the end of the frame, so removing children while iterating
            // the transform works, and the old cards still sit beside the new ones until then.
            Destroy(card.gameObject);
        }

        //加载奇数轮卡片列表
        foreach (ChessUnitKind role in MrJack_GameDefaultManager.Instance._oddRoundCardList) {
            // Odd-round cards are dealt face up with a live front button. The even-round cards
            // after them stay face down with both buttons disabled.
            string mCardName = role.ToString();
            GameObject mNewCard = GameObject.Instantiate(MrJack_GameResourcesManager.Instance().GetRoleCardListPrefab(mCardName));
            mNewCard.transform.SetParent(cardList, false);
            mNewCard.name = mCardName;

            GameObject front = mNewCard.transform.Find("front").gameObject;
            GameObject back = mNewCard.transform.Find("back").gameObject;
            front.SetActive(true);
            back.SetActive(false);

            Button mBackButton = back.GetComponent<Button>();
            mBackButton.interactable = false;
            Button mFrontButton = front.GetComponent<Button>();
            mFrontButton.interactable = true;

            MrJack_GameDefaultManager.Instance._mapScript.AddCardToRightBar(mCardName, mCardPos);
            mCardPos++;
        }

        //加载偶数轮卡片列表
        foreach (ChessUnitKind role in MrJack_GameDefaultManager.Instance._evenRoundCardList) {
            string mCardName = role.ToString();
            GameObject mNewCard = GameObject.Instantiate(MrJack_GameResourcesManager.Instance().GetRoleCardListPrefab(mCardName));
            mNewCard.transform.SetParent(cardList, false);
            mNewCard.name = mCardName;

            GameObject front = mNewCard.transform.Find("front").gameObject;
            GameObject back = mNewCard.transform.Find("back").gameObject;
            front.SetActive(false);
            back.SetActive(true);

            Button mBackButton = back.GetComponent<Button>();
            mBackButton.interactable = false;
            Button mFrontButton = front.GetComponent<Button>();
            mFrontButton.interactable = false;

            MrJack_GameDefaultManager.Instance._mapScript.AddCardToRightBar(mCardName, mCardPos);
            mCardPos++;
        }

        //当游戏进行到第二回合的第二天时
        if (MrJack_GameDefaultManager.Instance.CurrentDay == 1 && MrJack_GameDefaultManager.Instance.CurrentRound == 1) {
            // Only at CurrentDay 1 with CurrentRound 1 does dealing also run the round-end flow
            // and mask logic before the list slides in.
            MrJack_GameMainLogic.RoundEndGameFlowLogicControl();
            MrJack_GameMainLogic.RoundEndMaskControl();
        }
        ShowRoleCardList();
    }

    //用来重置角色卡片列表，二回合结束之后此列表要显示的卡片位置需要发生改变
    public void ResetRoleCardList(int day) {
        // Rebuilds the list like ShowAllocatedRoleCardList but without sliding it in or running
        // round-end logic, and the even-round cards' face depends on day. Day 3 gives 3 % 2 == 1,
        // so those cards are face down and locked; day 4 leaves them face up with the front button
        // live. A negative odd day gives -1 in C#, so it also takes the face-up branch.
        int mCardPos = 0;
        Transform cardList = transform.Find("RoleCardList/CardList");

        //删除角色卡片列表的卡片
        foreach (Transform card in cardList) {
            Destroy(card.gameObject);
        }

        //加载奇数轮卡片列表
        foreach (ChessUnitKind role in MrJack_GameDefaultManager.Instance._oddRoundCardList) {
            string mCardName = role.ToString();
            GameObject mNewCard = GameObject.Instantiate(MrJack_GameResourcesManager.Instance().GetRoleCardListPrefab(mCardName));
            mNewCard.transform.SetParent(cardList, false);
            mNewCard.name = mCardName;

            GameObject front = mNewCard.transform.Find("front").gameObject;
            GameObject back = mNewCard.transform.Find("back").gameObject;
            front.SetActive(true);
            back.SetActive(false);

            Button mBackButton = back.GetComponent<Button>();
            mBackButton.interactable = false;
            Button mFrontButton = front.GetComponent<Button>();
            mFrontButton.interactable = true;

            MrJack_GameDefaultManager.Instance._mapScript.AddCardToRightBar(mCardName, mCardPos);
            mCardPos++;
        }

        //加载偶数轮卡片列表
        foreach (ChessUnitKind role in MrJack_GameDefaultManager.Instance._evenRoundCardList) {
            string mCardName = role.ToString();
            GameObject mNewCard = GameObject.Instantiate(MrJack_GameResourcesManager.Instance().GetRoleCardListPrefab(mCardName));
            mNewCard.transform.SetParent(cardList, false);
            mNewCard.name = mCardName;

            if (day % 2 == 1) {
                GameObject front = mNewCard.transform.Find("front").gameObject;
                GameObject back = mNewCard.transform.Find("back").gameObject;
                front.SetActive(false);
                back.SetActive(true);

                Button mBackButton = back.GetComponent<Button>();
                mBackButton.interactable = false;
                Button mFrontButton = front.GetComponent<Button>();
                mFrontButton.interactable = false;
            }
            else {
                GameObject front = mNewCard.transform.Find("front").gameObject;
                GameObject back = mNewCard.transform.Find("back").gameObject;
                front.SetActive(true);
                back.SetActive(false);

                Button mBackButton = back.GetComponent<Button>();
                mBackButton.interactable = false;
                Button mFrontButton = front.GetComponent<Button>();
                mFrontButton.interactable = true;
            }

            MrJack_GameDefaultManager.Instance._mapScript.AddCardToRightBar(mCardName, mCardPos);
            mCardPos++;
        }
    }

    private void ShowBtn(Button button) {
        //使之显示
        if (!button.IsActive()) {
            button.gameObject.SetActive(true);
        }

        // While the mask panel is active, the button is moved under it; otherwise it goes back
        // under this panel. SetParent without a second argument keeps the button's world position.
        if (MrJack_PanelMainUIController.Instance.PanelMask.activeSelf) {
            button.transform.SetParent(MrJack_PanelMainUIController.Instance.PanelMask.transform);
        }
        else {
            button.transform.SetParent(transform);
        }
    }

    private void HideBtn(Button button) {
        //使之隐藏
        if (button.IsActive()) {
            button.gameObject.SetActive(false);
        }

        // A hidden button is always returned under this panel, which undoes any move under the
        // mask that ShowBtn made.
        button.transform.SetParent(transform);
    }
}
