/*
 * Shows the auction-result overlay: a hammer strike, a title naming the winner, the won cards
 * flying to the winner, and finally the result values handed back to the caller. Play stores those
 * values and starts AnimStart, a timed coroutine. It runs the hammer tween, hides the content,
 * shows the emoji outside watch mode, then starts Art_AnimGainCard with this component as its
 * coroutine host. That flight's completion deactivates the overlay and forwards the stored values
 * to the callback.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class Art_AnimHammerHit : MonoBehaviour {

	public delegate void EventOnAnimFinish(int playerId,int auctionPlayerId,int unionPlayerId,int price,int[] auctionCard);
	public EventOnAnimFinish eventOnAnimFinish;

	public GameObject contentObject; //显示内容
	public GameObject hammerObject; //锤子
	public GameObject bgObject; //后面背景 用来防止上层点击
	public Transform hammerTrans_Start; //锤子开始状态
	public Transform hammerTrans_End; //锤子击打状态
	public Text textBidTitle; // Bid Result

	private static Art_AnimHammerHit instance = null;

	private int playerId;
	private int auctionPlayerId;
	private int unionPlayerId;
	private int price;
	private int[] auctionCard;

	/// <summary>
	/// Lazily finds the component on the Canvas child named AnimHammerHit and reuses the cached
	/// reference afterwards.
	/// </summary>
	public static Art_AnimHammerHit Instance() {

		if (instance == null) {
			Transform cavasTransform = GameObject.Find ("Canvas").transform;
			if (cavasTransform != null) {
				instance = cavasTransform.Find("AnimHammerHit").GetComponent<Art_AnimHammerHit>();
			}
		}
		return instance;
	}

	/// <summary>
	/// 播放动画 需要传入对象 相关数据 回调函数
	/// </summary>
	public void Play(Art_PanelTable panelTable, Art_PanelPlayerInfo panelPlayer, Art_AnimHammerHit.EventOnAnimFinish eventOnAnimFinish, int playerId, int auctionPlayerId, int unionPlayerId, int price, int[] auctionCard, Art_EmojiType emojiType) { //动画名字

		this.gameObject.SetActive (true);
		contentObject.SetActive (true);

        // 竞拍结果
        textBidTitle.text = "恭喜 " + panelPlayer.GetPlayerInfo().nickname + ",  竞拍成功！";

		// These values live in fields until the whole sequence ends, so calling Play again before
		// then replaces them.
		this.eventOnAnimFinish = eventOnAnimFinish;
		this.playerId = playerId;
		this.auctionPlayerId = auctionPlayerId;
		this.unionPlayerId = unionPlayerId;
		this.price = price;
		this.auctionCard = auctionCard;

		// The coroutine runs on this object, so the SetActive(true) above must come first; Unity
		// cannot start a coroutine on an inactive GameObject.
		StartCoroutine (AnimStart (panelTable, panelPlayer, emojiType));
	}

	IEnumerator AnimStart(Art_PanelTable panelTable, Art_PanelPlayerInfo panelPlayer, Art_EmojiType emojiType) {
        // 竞标后的锤子动作

        // 锤子从木棍上举起的一个动作
        hammerObject.transform.localEulerAngles = hammerTrans_Start.transform.localEulerAngles;
        hammerObject.transform.localPosition = hammerTrans_Start.transform.localPosition;

        // The hammer holds its raised pose for 1 second before striking.
        yield return new WaitForSeconds (1);

        // 锤子从木棍上举起之后，又垂直落到下部木棍的动作
        Vector3 hammerEndRotation = hammerTrans_End.transform.localEulerAngles;
        Vector3 hammerEndPosition = hammerTrans_End.transform.localPosition;
        hammerObject.transform.DOLocalMove (hammerEndPosition, 0.2f, false);
        hammerObject.transform.DOLocalRotate(hammerEndRotation, 0.2f);

        // Waits out the 0.2-second strike tweens so the sound lands on impact.
        yield return new WaitForSeconds (0.2f);

        // 锤子落下后的音频
        Art_AudioManager.Instance.PlayAnimSound("Sound_HammerHit");

        yield return new WaitForSeconds (1.3f);
        contentObject.SetActive (false);
        // Outside watch mode the cards start flying after 1 + 0.2 + 1.3 + 0.5 + 1.5 = 4.5 seconds.
        // In watch mode the emoji step is skipped and the delay is 3 seconds.
        yield return new WaitForSeconds (0.5f);
        
        // 如果不是回放，则显示emoji
        if(Art_Game.Instance().IsRunMode(RunMode.Watch) == false) {
            // 在竞拍后立即显示Emoji，以免在新的一轮开始的时候覆盖，我自己的emoji图片没有显示完毕，就被清空了
            Art_PanelEmoji.Instance().ShowEmoji(emojiType);

            // 等待emoji显示n秒之后，开始下一步动作
            yield return new WaitForSeconds(1.5f);
        }

        // 飞牌子执行过程
        new Art_AnimGainCard(this,panelTable,panelPlayer,this.OnAnimGainCardFinish).Play();
    }

    /// <summary>
    /// Reached when Art_AnimGainCard, running on this overlay's coroutines, reports that its last
    /// card has landed.
    /// </summary>
    void OnAnimGainCardFinish() {
        OnAnimFinish();
    }

	void OnAnimFinish() {
        // The overlay is hidden before the callback runs, so a callback that calls Play again
        // reactivates it.
        this.gameObject.SetActive(false);
		if (eventOnAnimFinish != null) {
			eventOnAnimFinish(playerId,auctionPlayerId,unionPlayerId,price,auctionCard);
		}
    }
}
