/*
 * Runs the scripted tutorial. OnClick_Start sets up three players and a fixed card sequence, hides
 * the skip prompt and hands control to the game controller. Each EnterGuide call advances nStep by
 * one and shows that step's hint with a bouncing arrow over a hand card or an action button.
 * EndGuide hides the hint panel. nStep starts at -1 so the first EnterGuide shows step 0, and
 * ResetDlg returns it there and shows the skip prompt again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class Uno_Tutorial : MonoBehaviour
{
	[SerializeField]
	private GameObject goAskSkip;
	[SerializeField]
	private GameObject goGuide;
	[SerializeField]
	private Text txtInfo;

	[SerializeField]
	private Transform arrow;
	private Tweener arrowAnim;

	private int nStep = -1;

	public int GetStep()
	{
		return nStep;
	}

	public void ResetDlg()
	{
		nStep = -1;
		goAskSkip.SetActive(true);
		goGuide.SetActive(false);
	}

	// 教程步骤：0 - 9
	//	0：  颜色相同的牌才可打出
	//  1：  数字或功能相同的牌也可以打
	//  2：  +2牌会让下家抽两张牌并跳过他的操作回合
	//  3：  转向牌会改变玩家出牌顺序
	//  4：  禁手牌会跳过下家的操作回合
	//  5：  变色牌可以改变当前颜色，选择自己相同颜色多的会更有优势
	//  6：  王牌可以改变当前颜色，并且让下家抽四张牌并跳过他的回合，下家可以选择质疑
	//  7:   从牌堆里抽牌
	//  8：  打倒数第二张牌时先听牌
	//  9：  打出最后一张牌，赢取胜利
	private void InitTutorial()
	{
		InitPlayers();
		InitCards();
	}

	private void InitPlayers()
	{
		// The dialog is a sibling under the same parent; it fixes three visible seats before the
		// player list is generated.
		Transform tr = transform.parent.Find("ChoosePlayerNum");
		tr.GetComponent<Uno_ChoosePlayerNumDlg>().SetPlayersVisible(3);
		Uno_GameController.Instance().GenSinglePlayerList();
	}

	private void InitCards()
	{
		Uno_Data data = Uno_GameController.Instance().gameData;
		int[] testCardID = new int[]{ 3, 8, 7, 43, 21, 19, 44,41, 43, 1, 20,
									  0,  0, 23,  0, 20,  0,  0, 24, 16, 19, 25, 
									 20,  0, 52, 28, 31, 53, 27, 35,  0,  0,  0,  
									 0, 40, 45, 44, 46, 47, 38, 21};

        // The list is cleared, then the ids are pushed in order, so each run gets the same card
        // sequence.
        data.ClearCardIDList();
        for (int i = 0; i < testCardID.Length; i++)
        {
            data.PushOneCardFromServer(testCardID[i]);
        }
    }

	public void OnClick_Jump()
	{
		SceneManager.LoadScene("Hall");
	}

	public void OnClick_Start()
	{
		InitTutorial();
		transform.Find("ImageAskSkip").gameObject.SetActive(false);
		Uno_GameController.Instance().StartTutorial();
	}

	public void EnterGuide()
	{
		goGuide.SetActive(true);
		// Steps past 9 match no case, so only the panel is shown, with the last text.
		nStep ++;

		switch(nStep)
		{
			case 0:
				Uno_GameController.Instance().HideActBtns();
				ShowInfo("颜色相同的牌才可打出\n拖动卡牌执行打出操作", 
					Uno_GameController.Instance().GetBtmCardPos(0));
				break;
			case 1:
				ShowInfo("数字或功能相同的牌也可打出\n打出后会改变当前颜色\n拖动卡牌执行打出操作", 
					Uno_GameController.Instance().GetBtmCardPos(2));
				break;
			case 2:
				ShowInfo("+2牌会让下家抽两张牌\n并跳过他的操作回合\n拖动卡牌执行打出操作", 
					Uno_GameController.Instance().GetBtmCardPos(2));
				break;
			case 3:
				ShowInfo("转向牌会改变玩家出牌顺序\n当前是顺时针，打出后变成逆时针\n拖动卡牌执行打出操作", 
					Uno_GameController.Instance().GetBtmCardPos(2));
				break;
			case 4:
				ShowInfo("禁手牌会跳过下家的操作回合\n拖动卡牌执行打出操作", 
					Uno_GameController.Instance().GetBtmCardPos(2));
				break;
			case 5:
				ShowInfo("变色牌可以改变当前颜色\n选择自己相同颜色多的会更有优势\n拖动卡牌执行打出操作", 
					Uno_GameController.Instance().GetBtmCardPos(2));
				break;
			case 6:
				// Step 6 has longer text, so the panel grows to 240 high; step 7 sets it back to
				// 140.
				RectTransform r = goGuide.GetComponent<RectTransform>();
				r.sizeDelta = new Vector2(r.sizeDelta.x, 240);
				ShowInfo("王牌可以改变当前颜色\n并且让下家抽四张牌并跳过他的回合\n不过下家可以选择质疑你\n如果你有当前颜色的牌则惩罚抽四张\n如果没有则对方抽六张\n拖动卡牌执行打出操作", 
					Uno_GameController.Instance().GetBtmCardPos(2));
				break;
			case 7:
				RectTransform r2 = goGuide.GetComponent<RectTransform>();
				r2.sizeDelta = new Vector2(r2.sizeDelta.x, 140);
				Vector3 btnDrawCardPos = Uno_GameController.Instance().GetBtnDrawPos();
				ShowInfo("任何时候都可以抽牌\n只能打抽到的牌，或者跳过\n请点击抽牌", btnDrawCardPos, true);
				break;
			case 8:
				Vector3 btnUnoPos = Uno_GameController.Instance().GetBtnUnoPos();
				ShowInfo("打倒数第二张牌的时候\n注意要先听牌\n请点击听牌", btnUnoPos, true);
				break;
			case 9:
				Uno_GameController.Instance().HideActBtns();
				// ShowInfo turns the arrow on, so HideArrow right after leaves only the text.
				ShowInfo("打出最后一张牌，赢取胜利", Vector3.zero, true);
				HideArrow();
				break;
		}
	}

	private void ShowInfo(string str, Vector3 arrowPos, bool btnMode = false)
	{
		txtInfo.text = str;
		arrow.gameObject.SetActive(true);
		arrow.position = arrowPos;
		// The arrow is placed on the target, then lifted 50 local units for buttons or 130 for
		// cards.
		if(btnMode) arrow.localPosition += new Vector3(0.0f, 50.0f, 0.0f);
		else arrow.localPosition += new Vector3(0.0f, 130.0f, 0.0f);

		// 箭头抖动动画
		if(arrowAnim != null) TweenExtensions.Kill(arrowAnim, false);
		// The previous tween is killed first so only one bounce runs; SetLoops(-1) repeats the
		// 40-unit rise endlessly.
		arrowAnim = arrow.DOMoveY(arrow.position.y + 40.0f, 1.0f).SetLoops(-1);
	}

	public void EndGuide()
	{
		goGuide.SetActive(false);
	}

	public void HideArrow()
	{
		if(arrowAnim != null) TweenExtensions.Kill(arrowAnim, false);
		arrow.gameObject.SetActive(false);
	}
}
