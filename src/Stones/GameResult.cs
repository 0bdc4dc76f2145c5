/*
 * Fills the end-of-game result panel. Player objects are ranked by their PlayerBean data, and each
 * player's avatar, name, score and per-colour card counts go into a fixed child slot of
 * playerResultGroup. One of two sounds then plays, depending on where the local user placed. Start
 * must run first: it resizes the panel and hides the unused slots for two- or three-player tables,
 * matching the slot mapping both display methods use. showGameResult sorts in place, while
 * ShowGameOver keeps the order of the bean list it is given.
 */
using System;
using System.Collections.Generic;
using Stones;
using UnityEngine;
using UnityEngine.UI;

namespace Stones{
	public class GameResult : MonoBehaviour {
		public Sprite robot;
		public GameObject allView;
		public GameObject vsView;
		public Text topInfo;
		public Text bottomInfo;
		public Text textNum4;
		public bool isVs = false;
		public int playerNum = 0;
		public AlvaraAudioPlayer audioPlayer;

		public GameObject gameTime;
		public GameObject playerResultGroup;
		public GameObject game_experience;
		public GameObject game_golds;

		public bool isOnlineGame;
		public bool isOnline;
		public int startSeat;

		void Start(){
			// Versus mode makes the whole panel 100 units taller and the slot group 50 taller,
			// before the per-count shrink below.
			if(isVs){
				Vector2 size = allView.GetComponent<RectTransform>().sizeDelta;
				size.y += 100;
				allView.GetComponent<RectTransform>().sizeDelta = size;
				size = playerResultGroup.GetComponent<RectTransform>().sizeDelta;
				size.y += 50;
				playerResultGroup.GetComponent<RectTransform>().sizeDelta = size;
				vsView.SetActive(true);
			}

			// Each hidden slot takes off 75 units. Two players hide slots 1 and 2 (150), three
			// players hide slot 2 (75), and any other count leaves the layout unchanged.
			switch (playerNum){
			case 2:
				textNum4.text = "2";
				playerResultGroup.transform.GetChild (1).gameObject.SetActive (false);
				playerResultGroup.transform.GetChild (2).gameObject.SetActive (false);
				{
					Vector2 size = allView.GetComponent<RectTransform>().sizeDelta;
					size.y -= 150;
					allView.GetComponent<RectTransform> ().sizeDelta = size;
					size = playerResultGroup.GetComponent<RectTransform> ().sizeDelta;
					size.y -= 150;
					playerResultGroup.GetComponent<RectTransform> ().sizeDelta = size;
				}
				break;
			case 3:
				textNum4.text = "3";
				playerResultGroup.transform.GetChild (2).gameObject.SetActive (false);
				{
					Vector2 size = allView.GetComponent<RectTransform> ().sizeDelta;
					size.y -= 75;
					allView.GetComponent<RectTransform> ().sizeDelta = size;
					size = playerResultGroup.GetComponent<RectTransform> ().sizeDelta;
					size.y -= 75;
					playerResultGroup.GetComponent<RectTransform> ().sizeDelta = size;
				}
				break;
			}
		}

		//-----------------------------------
		public void showGameResult(GameObject[] players){
			GameObject temp = null;

			if (GameRuleSetting.instance().stoneVersion != StoneGameVersion.CityExpand) {
				// Order: higher score first; on equal score, fewer cards (allCardNum) first; on
				// equal cards, the seat rules decide.
				for (int i = 0; i < players.Length - 1; i++) {
					for (int j = i + 1; j < players.Length; j++) {
						GameObject go1 = players[i];
						GameObject go2 = players[j];

						Player p1 = go1.GetComponent<Player> ();
						Player p2 = go2.GetComponent<Player> ();

						if (p1.bean.score < p2.bean.score) {
							temp = players [i];
							players [i] = players [j];
							players [j] = temp;
						} else if (p1.bean.score == p2.bean.score) {
							if (p1.bean.allCardNum () > p2.bean.allCardNum ()) {
								temp = players [i];
								players [i] = players [j];
								players [j] = temp;
							} else if (p1.bean.allCardNum () == p2.bean.allCardNum ()) {
								//加判断，如果是联机，是自己的都排自己前面
								if (isOnlineGame) {
									System.Boolean flag = false;
									if (p1.bean.seatnum > startSeat && p2.bean.seatnum > startSeat) {
										if (p1.bean.seatnum < p2.bean.seatnum) {
											flag = true;
										}
									} else if (p1.bean.seatnum < startSeat && p2.bean.seatnum < startSeat) {
										if (p1.bean.seatnum < p2.bean.seatnum) {
											flag = true;
										}
									} else if (p1.bean.seatnum > startSeat && p2.bean.seatnum < startSeat) {
										flag = true;
									} else if (p1.bean.seatnum == startSeat) {
										flag = true;
									}

									if (flag) {
										temp = players [i];
										players [i] = players [j];
										players [j] = temp;
									}
								} else {
									// Offline, the higher seat number moves ahead among full ties.
									if (p1.bean.seatnum < p2.bean.seatnum) {
										temp = players [i];
										players [i] = players [j];
										players [j] = temp;
									}
								}
							}
						}
					}
				}
			} else {
				//排序，考虑城市牌分数后的排序
				for (int i = 0; i < players.Length - 1; i++) {
					for (int j = i + 1; j < players.Length; j++) {
						GameObject go1 = players[i];
						GameObject go2 = players[j];

						Player p1 = go1.GetComponent<Player> ();
						Player p2 = go2.GetComponent<Player> ();

						// City expansion: a player holding a city card moves ahead of one without.
						// Only pairs where both hold one are ranked by score, cards and seat, and
						// two players without a city card keep their relative order.
						if (p1.bean.isGetCityCard == true && p2.bean.isGetCityCard == true) {

							if (p1.bean.score < p2.bean.score) {
								temp = players [i];
								players [i] = players [j];
								players [j] = temp;
							} else if (p1.bean.score == p2.bean.score) {
								if (p1.bean.allCardNum () > p2.bean.allCardNum ()) {
									temp = players [i];
									players [i] = players [j];
									players [j] = temp;
								} else if (p1.bean.allCardNum () == p2.bean.allCardNum ()) {
									//加判断，如果是联机，是自己的都排自己前面
									if (isOnlineGame) {
										System.Boolean flag = false;
										if (p1.bean.seatnum > startSeat && p2.bean.seatnum > startSeat) {
											if (p1.bean.seatnum < p2.bean.seatnum) {
												flag = true;
											}
										} else if (p1.bean.seatnum < startSeat && p2.bean.seatnum < startSeat) {
											if (p1.bean.seatnum < p2.bean.seatnum) {
												flag = true;
											}
										} else if (p1.bean.seatnum > startSeat && p2.bean.seatnum < startSeat) {
											flag = true;
										} else if (p1.bean.seatnum == startSeat) {
											flag = true;
										}

										if (flag) {
											temp = players [i];
											players [i] = players [j];
											players [j] = temp;
										}

									} else {
										if (p1.bean.seatnum < p2.bean.seatnum) {
											temp = players [i];
											players [i] = players [j];
											players [j] = temp;
										}
									}
								}
							}

						} else if (p1.bean.isGetCityCard == false && p2.bean.isGetCityCard == true) {
							// Here p2 has a city card and p1 does not, so p2 moves up; the reverse
							// case needs no swap.
							temp = players [i];
							players [i] = players [j];
							players [j] = temp;
						}

					
					}
				}
			}

			bool isFirst = false;
			bool selfFirst = false;

			Transform tf = null;

			GameObject test = null;

			for (int k = 0;k<players.Length;k++){
				test = players [k];
				Player p = test.GetComponent<Player> ();

				int count = k;

				// Slots are fixed children of playerResultGroup. With two or three players the
				// last-ranked entry goes to slot 3, matching the slots Start left visible (two
				// players: 0 and 3; three players: 0, 1 and 3).
				if (players.Length == 2 || players.Length == 3){
					if (k == players.Length - 1) {
						count = 3;
					}
				}

				tf = playerResultGroup.transform.GetChild (count);
				tf.gameObject.SetActive (true);

				// isFirst records that the local user appears in the list at all; selfFirst
				// records that they are ranked first.
				if (p.bean.userid == NetManager.Instance().userData.userid){
					isFirst = true;
					selfFirst = k == 0;

					GameObject tempGO = tf.GetChild (0).gameObject;
					AsyncImageDownload a = tempGO.GetComponent<AsyncImageDownload>();
					a.SetAsyncImage(p.bean.iconurl,tempGO.GetComponent<Image>());
				}else{
					//头像
					if (isOnlineGame) {
						// Online, other players' avatars are downloaded as well; offline they get
						// the robot sprite.
						GameObject tempGO = tf.GetChild (0).gameObject;
						AsyncImageDownload a = tempGO.GetComponent<AsyncImageDownload>();
						a.SetAsyncImage(p.bean.iconurl,tempGO.GetComponent<Image>());
					} else {
						GameObject tempGO = tf.GetChild (0).gameObject;
						tempGO.GetComponent<Image>().sprite = robot;
					}
				}

				Text tname = tf.GetChild (3).GetComponent<Text> ();
				tf.GetChild (2).GetChild (0).gameObject.SetActive (false);

				// The first child of child 2 is shown only on the local user's slot.
				if (p.bean.userid == NetManager.Instance().userData.userid){
					tf.GetChild (2).GetChild (0).gameObject.SetActive (true);
				}else{
					tf.GetChild (2).GetChild (0).gameObject.SetActive (false);
				}
				tname.text = p.bean.nickname;

				// Child 4 shows the score followed by 分, and children 5 to 9 show the white, blue,
				// green, red and brown card counts.
				Text tscore = tf.GetChild (4).GetComponent<Text> ();
				tscore.text = p.bean.score.ToString() + "分";

				Text twhite = tf.GetChild (5).GetChild (0).GetComponent<Text> ();
				twhite.text = p.bean.whiteCards.Count.ToString();

				Text tblue = tf.GetChild (6).GetChild (0).GetComponent<Text> ();
				tblue.text = p.bean.blueCards.Count.ToString();

				Text tgreen = tf.GetChild (7).GetChild (0).GetComponent<Text> ();
				tgreen.text = p.bean.greenCards.Count.ToString();

				Text tred = tf.GetChild (8).GetChild (0).GetComponent<Text> ();
				tred.text = p.bean.redCards.Count.ToString();

				Text tbrown = tf.GetChild (9).GetChild (0).GetComponent<Text> ();
				tbrown.text = p.bean.brownCards.Count.ToString();

			}
			// sounds[0] plays when the local user ranked first or is not among the players,
			// otherwise sounds[1]; sounds must hold at least two clips.
			if (selfFirst || !isFirst) {
				audioPlayer.playSound (audioPlayer.sounds [0]);
			} else {
				audioPlayer.playSound (audioPlayer.sounds [1]);
			}
		}

		/// <summary>
		/// Renders results in the order of playerBeans, without sorting. Each bean only selects the
		/// Player object with the same userid, and the text shown comes from that Player's bean,
		/// not from the list entry. If no userid matches, p is left at the last object in players.
		/// </summary>
		public void ShowGameOver(List<PlayerBean> playerBeans, GameObject[] players){
			// Slots are hidden by players.Length, while the mapping below uses playerBeans.Count.
			// Slot 3 is hidden here, but the last entry of a two- or three-entry list turns it
			// back on.
			switch (players.Length){
			case 2:
				playerResultGroup.transform.GetChild (2).gameObject.SetActive(false);
				playerResultGroup.transform.GetChild (3).gameObject.SetActive(false);
				break;
			case 3:
				playerResultGroup.transform.GetChild (3).gameObject.SetActive(false);
				break;
			}

			bool isFirst = false;
			bool selfFirst = false;
			Transform tf = null;
			PlayerBean beanItem = null;
			for (int k = 0; k < playerBeans.Count; k++) {
				beanItem = playerBeans [k];
				Player p = null;
				foreach (GameObject go in players)
				{
					p = go.GetComponent<Player>();
					if (p.bean.userid == beanItem.userid)
					{
						break;
					}
				}

				int count = k;

				if (playerBeans.Count == 2 || playerBeans.Count == 3) {
					if (k == playerBeans.Count - 1) {
						count = 3;
					}
				}

				tf = playerResultGroup.transform.GetChild (count);
				tf.gameObject.SetActive (true);

				if (p.bean.userid == NetManager.Instance ().userData.userid) {
					isFirst = true;
					selfFirst = k == 0;

					GameObject tempGO = tf.GetChild (0).gameObject;
					AsyncImageDownload a = tempGO.GetComponent<AsyncImageDownload> ();
					a.SetAsyncImage (p.bean.iconurl, tempGO.GetComponent<Image> ());
				} else {
					//查看游戏结果信息 - 头像问题
					if (isOnlineGame) {
						GameObject tempGO = tf.GetChild (0).gameObject;
						AsyncImageDownload a = tempGO.GetComponent<AsyncImageDownload> ();
						a.SetAsyncImage (p.bean.iconurl, tempGO.GetComponent<Image> ());
					} else {
						GameObject tempGO = tf.GetChild (0).gameObject;
						tempGO.GetComponent<Image> ().sprite = robot;
					}
				}

				Text tname = tf.GetChild (3).GetComponent<Text> ();
				tf.GetChild (2).GetChild (0).gameObject.SetActive (false);

				if (p.bean.userid == NetManager.Instance ().userData.userid) {
					tf.GetChild (2).GetChild (0).gameObject.SetActive (true);
				} else {
					tf.GetChild (2).GetChild (0).gameObject.SetActive (false);
				}
				tname.text = p.bean.nickname;

				Text tscore = tf.GetChild (4).GetComponent<Text> ();
				tscore.text = p.bean.score.ToString () + "分";


				Text twhite = tf.GetChild (5).GetChild (0).GetComponent<Text> ();
				twhite.text = p.bean.whiteCards.Count.ToString ();

				Text tblue = tf.GetChild (6).GetChild (0).GetComponent<Text> ();
				tblue.text = p.bean.blueCards.Count.ToString ();

				Text tgreen = tf.GetChild (7).GetChild (0).GetComponent<Text> ();
				tgreen.text = p.bean.greenCards.Count.ToString ();

				Text tred = tf.GetChild (8).GetChild (0).GetComponent<Text> ();
				tred.text = p.bean.redCards.Count.ToString ();

				Text tbrown = tf.GetChild (9).GetChild (0).GetComponent<Text> ();
				tbrown.text = p.bean.brownCards.Count.ToString ();

			}
			if (selfFirst || !isFirst) {
				audioPlayer.playSound (audioPlayer.sounds [0]);
			} else {
				audioPlayer.playSound (audioPlayer.sounds [1]);
			}
		}
	}
}
