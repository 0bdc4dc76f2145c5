/*
 * Animates a player paying to place a partner. The partner object is hidden, then coins fly one at
 * a time from the player's coin icon to the screen position of the target. Each coin launch
 * reports -1 through the one-coin delegate, so the player's shown money can drop as the coins
 * leave. When the last coin lands, or at once if there are no coins, the finish delegate receives
 * the partner's component and the target's RedCostButton.
 */
using DG.Tweening;
using UnityEngine;

namespace Manila
{
    public class Anim_PutPartner
    {
        public delegate void EventPutPartnerAnimFinish(Partner partner, RedCostButton redCostButton);
        public delegate void EventOneCoinFlyAnimStart(PanelPlayer panelPlayer, int score);
        public EventPutPartnerAnimFinish eventPutPartnerAnimFinish;
        public EventOneCoinFlyAnimStart eventOneCoinFlyAnimStart;

        private PanelPlayer panelPlayer;
        private Transform startTrans;
        private Transform endTrans;
        private GameObject[] coins;
        private GameObject partner;
        private int coinIndex;
        private MonoBehaviour monoBehaviour;
        private Camera mainCamera;

        public Anim_PutPartner(MonoBehaviour monoBehaviour, PanelPlayer panelPlayer, Transform endTrans, GameObject partner, int coinnum)
        {
            this.panelPlayer = panelPlayer;
            startTrans = panelPlayer.ImageCoinIcon.transform;
            this.endTrans = endTrans;
            this.partner = partner;
            this.monoBehaviour = monoBehaviour;
            // coinnum sets both the number of coins flown and the number of -1 events sent.
            coins = new GameObject[coinnum];
            mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        }

        public void Play()
        {
            coinIndex = 0;
            if (partner != null)
            {
                // The partner stays hidden after the flight; it is handed to the finish delegate
                // and not shown again here.
                partner.SetActive(false);
            }
           
            monoBehaviour.StartCoroutine(CoinFlyStart());
            AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Coin_Spend);
        }

        private void OnCoinFlyEnd()
        {
            if (coinIndex >= 0 && coinIndex < coins.Length)
            {
                UnityEngine.Object.Destroy(coins[coinIndex]);

                if (coinIndex == coins.Length - 1)
                {
                    OnPutPartnerAnimFinish();
                }

                coinIndex++;
            }
        }
        private System.Collections.IEnumerator CoinFlyStart()
        {
            if (coins != null && coins.Length > 0)
            {
                for (int i = 0; i < coins.Length; i++)
                {
                    yield return new WaitForSeconds(0.1f);
                    // The -1 is reported as each coin is spawned, not when it lands.
                    eventOneCoinFlyAnimStart(panelPlayer, -1);
                    coins[i] = UnityEngine.Object.Instantiate<GameObject>(MNL_MainGame.Instance().resourceRoot.prefab_coin);
                    coins[i].transform.SetParent(panelPlayer.transform);
                    coins[i].transform.position = startTrans.position;
                    coins[i].transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);

                    // endTrans is a world object, so its position is converted to screen
                    // coordinates to match coins parented under the player panel.
                    Vector3 endPosition = mainCamera.WorldToScreenPoint(endTrans.position);
                    float time = 1.4f;
                    var tw = coins[i].transform.DOMove(endPosition, time);
                    coins[i].transform.DOScale(new Vector3(0.4f, 0.4f, 0.4f), 1.4f);
                    tw.OnComplete(OnCoinFlyEnd);
                }
            }
            else
            {
                OnPutPartnerAnimFinish();
            }
        }

        private void OnPutPartnerAnimFinish()
        {
            if (partner!= null)
            {
                if (eventPutPartnerAnimFinish != null)
                {
                    // With no partner object the finish still fires, with a null partner, so
                    // listeners must accept null.
                    eventPutPartnerAnimFinish(partner.GetComponent<Partner>(), endTrans.GetComponent<RedCostButton>());
                }
            }
            else
            {
                if (eventPutPartnerAnimFinish != null)
                {
                    eventPutPartnerAnimFinish(null, endTrans.GetComponent<RedCostButton>());
                }
            }
        }
    }
}
