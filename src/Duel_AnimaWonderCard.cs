/*
 * Flies a batch of wonder cards from their start positions to their end positions through one
 * shared instance. PlayerAnim starts every card at once. Each card is scaled to the canvas, then
 * shrinks to 0.4 while moving for 0.8 seconds and is destroyed on arrival. play_num counts
 * finished cards, and eventAnimFinish fires once the count reaches the batch size.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/*
 * 奇迹卡片播放类
 */
public class Duel_AnimaWonderCard {
    public EventAnimFinish eventAnimFinish;
    int[] wonderNos;
    int play_num;

    public Duel_AnimaWonderCard() {
    }
    private static Duel_AnimaWonderCard instance = null;
    public static Duel_AnimaWonderCard Instance() {
        if(instance == null) {
            instance = new Duel_AnimaWonderCard();
        }
        return instance;
    }

    //播放
    public void PlayerAnim(int[] wonderNos, Vector3[] startPosition, Vector3[] endPosition) {
        this.wonderNos = wonderNos;
        // startPosition and endPosition are read at the same index as wonderNos, so they must be
        // at least as long. An empty batch starts nothing and never raises eventAnimFinish.
        for(int i = 0; i < wonderNos.Length; i++) {

            PlaySelectedWonderAnim(wonderNos[i], startPosition[i], endPosition[i]);
        }
        
    }
    //播放选中的奇迹卡片动画
    void PlaySelectedWonderAnim(int cardNo, Vector3 startPosition, Vector3 endPosition) {
   
        //创建动画奇迹卡牌
        GameObject imageWonderCard = GameObject.Instantiate(Duel_Game.Instance().resourceRoot.prefab_WonderImageCard);
        Image imageCard = imageWonderCard.GetComponent<Image>();


        // Only card numbers 1 to 12 get a sprite. Any other number destroys its card and counts as
        // finished without a tween, so the batch can still reach its finish event.
        if(cardNo > 0 && cardNo <= 12) { //如果正常的卡牌编号，显示
            imageCard.sprite = GameObject.Find("/Game").GetComponent<Duel_Game>().GetSpriteManager().GetSpriteWonderCard(cardNo);
        } else { //否则直接返回不显示
            GameObject.Destroy(imageWonderCard);
            play_num++;
            PlayAnimFinish();
            return;
        }

        //将生成的卡片放到画布里
        imageWonderCard.transform.SetParent(GameObject.Find("Canvas").transform);

        //设置卡片的大小
        Transform cavans = GameObject.Find("Canvas").transform;
        imageCard.transform.localScale = new Vector3(imageCard.transform.localScale.x * cavans.localScale.x, imageCard.transform.localScale.y * cavans.localScale.y, imageCard.transform.localScale.z * cavans.localScale.z);

        //设置卡片的开始位置
        imageCard.transform.position = startPosition;
        //播放奇迹卡片动画
        imageCard.transform.DOScale(new Vector3(0.4f, 0.4f, 0.4f), 0.8f); //缩放
        imageCard.transform.DOMove(endPosition, 0.8f).OnComplete(() => { //移动到结束位置
            play_num++;
            PlayAnimFinish();
            GameObject.Destroy(imageWonderCard);
        });

        //播放拿取奇迹卡片音效
        Duel_AudioManager.Instance.PlayGameSound("Sound_TakeWonderCard");
    }
    void PlayAnimFinish() {
        // The counter is reset before the event so that the next batch starts from zero. With
        // three cards, the event fires only on the third completion.
        if(play_num == wonderNos.Length) {
            play_num = 0;
            eventAnimFinish();
        }
    }
    public delegate void EventAnimFinish();
}
