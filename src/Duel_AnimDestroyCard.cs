/*
 * Plays the destruction of an era card through one shared instance. PlayDestroyCardAnim places the
 * card sprite at a start position, then grows it sevenfold while moving it to the screen centre
 * over one second. PlayAnimFinished then runs a further one-second move to that same centre. After
 * that it destroys the card and tells Duel_AnimationManager to continue with the next message.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Duel_AnimDestroyCard {
    private GameObject goCard;
    private static Duel_AnimDestroyCard instance = null;
    public Duel_AnimDestroyCard() {
    }

    public static Duel_AnimDestroyCard Instance() {
        if(instance == null) {
            instance = new Duel_AnimDestroyCard();
        }
        return instance;
    }

    public void PlayDestroyCardAnim(int cardNo, Vector3 startPosition) {
        // A card number of zero or less shows nothing and never calls FinishToContinueMessage.
        if(cardNo <= 0) {
            return;
        }

        //设置画布
        Transform cavans = GameObject.Find("Canvas").transform;

        //创建
        GameObject DestroyCard = GameObject.Instantiate(Duel_Game.Instance().resourceRoot.prefab_ImageDestroyCard);
        // Only one card is tracked at a time, so starting a second animation before the first
        // finishes replaces this reference.
        goCard = DestroyCard;
        Image imageCard = DestroyCard.transform.GetComponent<Image>();

        //设置卡片的大小
        imageCard.transform.localScale = new Vector3(imageCard.transform.localScale.x * cavans.localScale.x, imageCard.transform.localScale.y * cavans.localScale.y, imageCard.transform.localScale.z * cavans.localScale.z);

        

        //插入资源图片
        imageCard.sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteEraCard(cardNo);

        //生成的卡片放到画布里
        DestroyCard.transform.SetParent(GameObject.Find("Canvas").transform);

        //设置结尾位置
        Vector3 endPosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);

        //设置开始
        imageCard.transform.position = startPosition;

        //开始动画

        imageCard.transform.DOScale(new Vector3(7f, 7f, 7f), 1f);

        Tweener t = imageCard.transform.DOMove(endPosition,1f); //移动过去
        t.onComplete = PlayAnimFinished;
        
    }

    void PlayAnimFinished() {
        
        Vector3 endPosition = new Vector3(Screen.width/2, Screen.height / 2, 0);
        goCard.transform.DOMove(endPosition, 1f).OnComplete(() => { //移动过去
            GameObject.Destroy(goCard);
            goCard = null;



            Duel_AnimationManager.Instance.FinishToContinueMessage();
        });
    }
}
