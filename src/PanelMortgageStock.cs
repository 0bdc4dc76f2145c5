/*
 * Lets the player mortgage stocks. Show loads how many unmortgaged cards of each goods the player
 * holds, OnClick raises the mortgage count for one goods up to that number, and Confirm sends the
 * collected counts as a loan request. What Cancel does besides closing depends on the type passed
 * to Show.
 */
using UnityEngine;
using UnityEngine.UI;
using Manila;
using System.Collections.Generic;

public class PanelMortgageStock : MonoBehaviour {

	private List<StockData> loanList = new List<StockData>();
	public Text[] textStockHoldNum;
	public Text[] textStockMortgageNum;
	public Image[] imagStatus;

    /// <summary>
    /// Indexed by goods flag, so flags must be 0 to 3.
    /// </summary>
    private int[] holdNum= new int[4];
    private int[] mortgageNum= new int[4];
	private int type=-1;

	public void Show(int type)
	{
		PanelSkipPutPartner.eventSkipPutpartner = new PanelSkipPutPartner.EventSkipPutpartner(Dismiss);

		this.type=type;
		foreach(Image i in imagStatus)
		{
			i.gameObject.SetActive (false);
		}
		if (MNL_MainGame.GetPlayer ().GetPlayerInfo () != null) {
			PlayerInfoData data = MNL_MainGame.GetPlayer ().GetPlayerInfo ();
			if(data.stocks!=null&&data.stocks.Count>0)
			{
				for(int i=0;i<data.stocks.Count;i++)
				{	
					// Only unmortgaged cards can be pledged; goods absent from data.stocks keep
					// the counts from an earlier Show.
					holdNum[data.stocks[i].flag]=data.stocks[i].num-data.stocks[i].loannum;
                    textStockHoldNum[data.stocks[i].flag].text=holdNum[data.stocks[i].flag]+"";
					mortgageNum[data.stocks[i].flag]=0;
					textStockMortgageNum[data.stocks[i].flag].text= mortgageNum[data.stocks[i].flag]+"";
				}
			}
		}
		// Cleared so a new Show never resends earlier picks.
		loanList.Clear ();
		gameObject.SetActive (true);
		Invoke ("Dismiss", MNL_MainGame.ACTION_TIMEOUT);
	}
	void Dismiss()
	{
		gameObject.SetActive (false);
		CancelInvoke ("Dismiss");
	}
	public void OnClick(int index)
	{
		AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
		// Counts only go up; no step lowers one before Confirm.
		if (index >= 0 && mortgageNum[index] < holdNum[index]) {
			imagStatus [index].gameObject.SetActive (true);
			mortgageNum [index]++;
			textStockMortgageNum [index].text = mortgageNum [index] + "";
			StockData stock = new StockData ();
			stock.flag = index;
			// num is the running count, so any earlier entry for this good is replaced and three
			// clicks leave one entry with 3.
			stock.num = mortgageNum [index];
			loanList.RemoveAll (s => s.flag == index);
			loanList.Add(stock);
		}
	}
	public void Confirm()
	{
		AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
		if (loanList != null && loanList.Count > 0) {
			NetManager.Instance ().netSendMsg.manila.Send_LoanStart (loanList);
			Dismiss ();
		} else {
			CommonFunc.ShowMessage("请选择需要抵押的股票。");
		}
	}
	public void Cancel()
	{
		AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
		// Type 3 hands partner placing back to the player and type 1 gives up the loan step; other
		// types only close.
		if (type == 3) {
			MNL_MainGame.GetPlayer ().EnableLayPartner (true);
		}else if(type==1)
		{
			MNL_MainGame.GetPlayer ().GiveupStockLoan(type);
		}
		Dismiss ();
	}
}
