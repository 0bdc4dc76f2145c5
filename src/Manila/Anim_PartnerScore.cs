/*
 * Animates a score change for one player as a stream of coins flying from a world-space start
 * point to the player's coin icon, one coin per point of the score's absolute value. A coroutine
 * spawns a coin every 0.035 seconds. Each tween's completion destroys one coin and fires the
 * per-coin delegate with +1 or -1. The last coin also fires the overall finish delegate. A zero
 * score spawns nothing and fires only the overall finish.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace Manila
{
    public class Anim_PartnerScore
    {
        public delegate void EventPartnerScoreAnimFinish(PanelPlayer panelPlayer, int score);
        public delegate void EventPartnerOneScoreAnimFinish(PanelPlayer panelPlayer, int score);
        public EventPartnerScoreAnimFinish eventPartnerScoreAnimFinish;
        public EventPartnerOneScoreAnimFinish eventPartnerOneScoreAnimFinish;

        private MonoBehaviour monoBehaviour;
        private Camera mainCamera;
        private PanelPlayer panelPlayer;
        private Transform endTrans;
        private Transform startTrans;
        private GameObject[] coins;
        private int score;
        private int coinnum;
        private int coinIndex;

        public Anim_PartnerScore(MonoBehaviour monoBehaviour, PanelPlayer panelPlayer, Transform startTrans, int score)
        {
            this.panelPlayer = panelPlayer;
            endTrans = panelPlayer.ImageCoinIcon.transform;
            this.startTrans = startTrans;
            this.monoBehaviour = monoBehaviour;
            this.score = score;
            // The sign is dropped for the coin count; for example a score of -3 gives three coins
            // that each report -1.
            coinnum = System.Math.Abs(score);
            coins = new GameObject[coinnum];
            mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        }

        public void Play()
        {
            coinIndex = 0;
            monoBehaviour.StartCoroutine(CoinFlyStart());
            AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Coin_Get);
        }

        private void OnCoinFlyEnd()
        {
            if (coinIndex >= 0 && coinIndex < coins.Length)
            {
                // Coins are destroyed in spawn order through coinIndex; every tween lasts one
                // second and they start in sequence, so they finish in that same order.
                UnityEngine.Object.Destroy(coins[coinIndex]);
               
                if (coinIndex == coins.Length - 1)
                {
                    // The overall finish fires before the last per-coin event, so listeners see it
                    // while one unit is still unreported.
                    OnPartnerScoreAnimFinish(panelPlayer, score);
                }

                coinIndex++;
                int value = 0;
                if (score>0)
                {
                    value = 1;
                }
                else
                {
                    value = -1;
                }
                eventPartnerOneScoreAnimFinish(panelPlayer, value);
            }
        }
        IEnumerator CoinFlyStart()
        {
            if (coins != null && coins.Length > 0)
            {
                for (int i = 0; i < coins.Length; i++)
                {
                    yield return new WaitForSeconds(0.035f);
                    coins[i] = UnityEngine.Object.Instantiate<GameObject>(MNL_MainGame.Instance().resourceRoot.prefab_coin);
                    coins[i].transform.SetParent(GameObject.Find("/Canvas").transform);
                    // The start is a world position converted to screen coordinates because the
                    // coin sits under the Canvas; it is recomputed per coin, so a moving start
                    // point is followed.
                    Vector3 startPos = mainCamera.WorldToScreenPoint(startTrans.position);
                    coins[i].transform.position = startPos;
                    coins[i].transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                    var tw = coins[i].transform.DOMove(endTrans.position, 1f);
                    coins[i].transform.DOScale(new Vector3(0.25f, 0.25f, 0.25f), 1f);
                    tw.OnComplete(OnCoinFlyEnd);
                }
            }
            else
            {
                OnPartnerScoreAnimFinish(panelPlayer, score);
            }
        }

        private void OnPartnerScoreAnimFinish(PanelPlayer panelPlayer, int score)
        {
            eventPartnerScoreAnimFinish(panelPlayer, score);
        }
    }
}
