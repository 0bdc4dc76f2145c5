/*
 * Shows one player's coins, partner count, VIP and director marks, stock icons and a turn
 * countdown. Init stores the PlayerInfoData and draws from it. UpdateStockNumIcon and
 * StartCountDown both read that stored data, so Init must come first. UpdateStockList expands
 * stock counts into one entry per card, with initial stocks first and mortgaged cards marked, and
 * Clone copies the input so the counting leaves the caller's list unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace Manila
{
	public class PanelPlayer:MonoBehaviour
	{
		public Text textGoldNum;
		public Text textPartnerNum;
		public Image ImageCoinIcon;
		public Image imageDirectorIcon;
		public Image imageVipIcon;
		public Image[] stocks;
		public Sprite[] stockIcon;
		public Sprite[] mortgageStockIcon;


		public Image imageCountDown;

		private float actionRunTime=0f;
		public float actionTotalTime;

		private PlayerInfoData playerInfoData;

		private List<PlayerPanelStockInfo> panelStockList = new List<PlayerPanelStockInfo>();

		public void Init(PlayerInfoData playerInfoData)
		{
			if (playerInfoData == null) {
				return;
			}
			this.playerInfoData = playerInfoData;
			this.imageDirectorIcon.gameObject.SetActive (false);

			SetPlayerCoinNum (playerInfoData.money);
			SetPlayerPartnerNum (playerInfoData.partnernum);
			SetVipIcon (playerInfoData.isvip);
			UpdateStockNumIcon (playerInfoData.stocks);
			gameObject.SetActive (true);
		}

		public void SetPlayerAvatar(string iconurl)
		{
			if (iconurl == null || iconurl.Length <= 0) {
				return;
			}
			CircleImage imagePlayerAvatar = this.transform.Find ("ImagePlayerAvatar").GetComponent<CircleImage> ();
			this.GetComponent<AsyncImageDownload> ().SetAsyncCircleImage (iconurl, imagePlayerAvatar);
		}
		public void SetPlayerCoinNum(int coinnum)
		{
			// Negative coins show as 0 here, while SetGameOverPlayerCoinNum shows the raw value.
			if (coinnum < 0) {
				coinnum = 0;
			}
			textGoldNum.text=coinnum+"";
		}
		public void SetVipIcon(bool isVip)
		{
			imageVipIcon.gameObject.SetActive (isVip);
		}
		public void SetGameOverPlayerCoinNum(int coinnum)
		{
			textGoldNum.text=coinnum+"";
		}
		public void SetPlayerPartnerNum(int partnernum)
		{
			// A negative count leaves the previous text in place.
			if (partnernum < 0) {
				return;
			}
			textPartnerNum.text = partnernum + "";
		}
		public void ShowDirectorIcon(bool isvisible)
		{
			imageDirectorIcon.gameObject.SetActive (isvisible);
		}
		public void UpdateStockNumIcon(List<StockData> list)
		{
			if (list != null && list.Count > 0 && playerInfoData!=null) {
				UpdateStockList(list,playerInfoData.initstocks);
				if (panelStockList != null && panelStockList.Count > 0) {
					for (int j = 0; j < panelStockList.Count; j++) {
						// The first two slots always use the last plain or mortgaged sprite,
						// whatever their flag; later slots use the sprite at the stock's flag.
						if (j < 2) {
							if (panelStockList [j].isMortgage) {
								stocks [j].sprite = mortgageStockIcon[mortgageStockIcon.Length - 1];
							} else {
								stocks [j].sprite = stockIcon [stockIcon.Length - 1];
							}
						} else {
							if (panelStockList [j].isMortgage) {
								stocks [j].sprite = mortgageStockIcon[panelStockList [j].flag];
							} else {
								stocks [j].sprite = stockIcon [panelStockList [j].flag];
							}
						}
					}
				}
			}
		}
		public void StartCountDown(int time)
		{
			this.imageCountDown.gameObject.SetActive (true);
			this.imageCountDown.fillAmount = 0;
			this.actionRunTime = 0f;
			actionTotalTime=MNL_MainGame.GetPlayerActionTimeout (playerInfoData.seatnum);
			if (IsInvoking ("UpdateImageCountDown")) {
				CancelInvoke ("UpdateImageCountDown");
			}
			// Repeats every 0.1 s with no delay; a running countdown is cancelled first so two
			// never overlap.
			InvokeRepeating ("UpdateImageCountDown", 0, 0.1f);
		}
		private void UpdateImageCountDown()
		{
			if (actionTotalTime - actionRunTime > 0) {
				actionRunTime += 0.1f;
			} else {
				if(IsInvoking("UpdateImageCountDown"))
				{
					CancelInvoke ("UpdateImageCountDown");
				}
			}
			// Fill drops from 1 toward 0: with a total of 3 s, after ten ticks the run is about
			// 1.0 and fill about 0.67. Once the time is used up the repeat stops itself.
			imageCountDown.fillAmount = 1-(actionRunTime/actionTotalTime);
		}
		public void StopCountDown()
		{
			actionRunTime = 0f;
			actionTotalTime = 0f;
			CancelInvoke ("UpdateImageCountDown");
			imageCountDown.gameObject.SetActive (false);
		}
		public PlayerInfoData GetPlayerInfoData()
		{
			return this.playerInfoData;
		}
		/// <summary>
		/// Returns without clearing panelStockList when either list is empty, so the caller then
		/// redraws the old entries.
		/// </summary>
		private List<PlayerPanelStockInfo> UpdateStockList(List<StockData> list,List<int> currentList){
			if (list == null || list.Count <= 0) {
				return null;
			}
			if (currentList == null || currentList.Count <= 0) {
				return null;
			}
			panelStockList.Clear ();
			List<StockData> cloneList = new List<StockData>();
			cloneList.AddRange(Clone<List<StockData>>(list));

			// Each initial flag takes one card of that goods, mortgaged while loannum remains.
			// Example: {flag 1, num 3, loannum 2} with initstocks [1] gives a mortgaged card here,
			// then a mortgaged card and a plain one below.
			foreach (int i in currentList) {
				foreach (StockData s in cloneList) {
					if (s.flag == i) {
						PlayerPanelStockInfo info = new PlayerPanelStockInfo ();
						info.flag = i;
						if (s.loannum > 0) {
							info.isMortgage = true;
							s.loannum = s.loannum - 1;
						} else {
							info.isMortgage = false;
						}
						s.num = s.num - 1;
						panelStockList.Add (info);
						break;
					}
				}
			}
			foreach (StockData s in cloneList) {
				if (s.num > 0) {
					for (int j = 0; j < s.num; j++) {
						PlayerPanelStockInfo info = new PlayerPanelStockInfo ();
						info.flag = s.flag;
						if (s.loannum > 0) {
							info.isMortgage = true;
							s.loannum--;
						} else {
							info.isMortgage = false;
						}
						panelStockList.Add (info);
					}
				}
			}
			return panelStockList;
		}
		public static T Clone<T>(T RealObject)
		{
			// BinaryFormatter needs T and its contents to be marked Serializable, or Serialize
			// throws; the stream is rewound before it is read back.
			using (Stream objectStream = new MemoryStream())
			{
				IFormatter formatter = new BinaryFormatter();
				formatter.Serialize(objectStream, RealObject);
				objectStream.Seek(0, SeekOrigin.Begin);
				return (T)formatter.Deserialize(objectStream);
			}
		}
	}
}
