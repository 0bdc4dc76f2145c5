/*
 * Fills one row of the game-over ranking from an MNL_GameOverData: rank badge, a highlight for the
 * local user, a seat-coloured ring, gold, nickname and avatar, and then shows the row.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Manila
{
	public class PanelPlayerRankInfo:MonoBehaviour
	{
		public Image imageSelected;
		public Sprite[] spriteNum;
		public Sprite[] spriteCircle;
		public void InitData(MNL_GameOverData gameOverData,int num)
		{
			// A null record leaves the row as it was, including its active state.
			if (gameOverData != null) {
				// Out-of-range rank or seat values keep the current sprite instead of throwing.
				if (num >= 0 && num < spriteNum.Length) {
					Image imageRankNum=transform.Find("ImageRankNum").GetComponent<Image>();
					imageRankNum.sprite=spriteNum[num];
				}
				if(gameOverData.userid==NetManager.Instance().userData.userid){
					imageSelected.gameObject.SetActive(true);
				}else{
					imageSelected.gameObject.SetActive(false);	
				}
				if(gameOverData.seatnum>=0&&gameOverData.seatnum<spriteCircle.Length){
					Image imageOutCircle=transform.Find("ImageOutCircle").GetComponent<Image>();
					imageOutCircle.sprite=spriteCircle[gameOverData.seatnum];
				}
				Text textGoldNum=transform.Find("TextGoldNum").GetComponent<Text>();
				textGoldNum.text=string.Format("{0}",gameOverData.money);
				Text textNickname=transform.Find("TextNickname").GetComponent<Text>();
				textNickname.text=gameOverData.nickname;
				Image imageAvatar=transform.Find("ImageAvatar").GetComponent<Image>();
				// The avatar loads asynchronously, so the row may show before the picture arrives.
				this.GetComponent<AsyncImageDownload>().SetAsyncImage(gameOverData.iconurl,imageAvatar);
				gameObject.SetActive(true);
			}
		}
	}
}
