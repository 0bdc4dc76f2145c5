/*
 * Scene harness that exercises dice, ship movement, pirate boarding and coin animations against
 * the first player panel. Start creates partner0 from the partner prefab and shows panel 0; the
 * methods below need that to have run. The two animation coroutines loop on fixed delays. Their
 * callbacks update panel 0's gold by parsing the number shown in its text and writing the sum
 * back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Manila
{
    public class GameTemp : MonoBehaviour
    {
        public PanelNavigatorMoveShip panelNavigatorMoveShip;
        public PanelPlayer[] panelPlayers;
        public RedCostButton pirateRedCostButton;
        public RedCostButton pirateToRedCostButton;
        public GameObject partner;
        public GameObject endPostion;
        public GameObject endPostion2;
        public Ship[] ship;
        public Dice[] dices;

        private Partner partner0;

        void Awake()
        {

        }

        // Use this for initialization
        void Start()
        {
            // partner0 is set only here, so JumpToShip must not run before Start. The field
            // partner stays the prefab and is passed as-is to Anim_PutPartner.
            partner0 = Instantiate(partner).GetComponent<Partner>();
            panelPlayers[0].gameObject.SetActive(true);
        }

        void rock()
        {
            // The stop value is set before the roll starts, so the die stays on 3 when it
            // finishes.
            dices[0].gameObject.SetActive(true);
            dices[0].StayNum(3);
            dices[0].StartRock();
        }

        /// <summary>
        /// 测试船的移动
        /// </summary>
        public void ShipMove()
        {
            Goods[] goods = new Goods[3];
            // Goods are found by absolute scene path, so renaming or moving these objects breaks
            // the lookup.
            goods[0] = GameObject.Find("/Game/Goods/stock1").GetComponent<Goods>();
            goods[1] = GameObject.Find("/Game/Goods/stock2").GetComponent<Goods>();
            goods[2] = GameObject.Find("/Game/Goods/stock3").GetComponent<Goods>();

            // Ships start at channel 0, so moves of 5, 8 and 10 land on channels 5, 8 and 10, all
            // within the 13-step lane. Ship.nextMove sets currentChannel at once, so the reads
            // below get the targets before the tweens finish.
            ship[0].CarryGoods(goods[0]);
            ship[0].nextMove(5);

            ship[1].CarryGoods(goods[1]);
            ship[1].nextMove(8);

            ship[2].CarryGoods(goods[2]);
            ship[2].nextMove(10);

            int[] shipSteps = new int[3];
            shipSteps[0] = ship[0].GetCurrentChannel();
            shipSteps[1] = ship[1].GetCurrentChannel();
            shipSteps[2] = ship[2].GetCurrentChannel();
            panelNavigatorMoveShip.Show(ship, shipSteps, 2, 100);
        }


        public void JumpToShip()
        {
            Anim_PirateBoard anim = new Anim_PirateBoard(partner0, pirateToRedCostButton);
            anim.Play();
        }

        // 放置船员金币动画
        public IEnumerator playAnimation_PutPartner()
        {
            // Must be started with StartCoroutine. Each of the ten rounds, one second apart,
            // starts a partner-placing animation with 3 and a score animation of -3 on panel 0
            // together, and it never waits for either to finish.
            for (int i = 0; i < 10; i++)
            {
                Anim_PutPartner anim = new Anim_PutPartner(this, panelPlayers[0], endPostion.transform, partner.gameObject, 3);
                anim.eventPutPartnerAnimFinish = new Anim_PutPartner.EventPutPartnerAnimFinish(OnPutPartnerAnimFinish);
                anim.eventOneCoinFlyAnimStart = new Anim_PutPartner.EventOneCoinFlyAnimStart(OnOneCoinFlyAnimStart);
                anim.Play();

                // 入账动画
                {
                    Anim_PanelPlayerScore _anim = new Anim_PanelPlayerScore(this, panelPlayers[0], -3);
                    _anim.Play();
                }

                yield return new WaitForSeconds(1f);
            }
        }

        public void OnOneCoinFlyAnimStart(PanelPlayer panelPlayer, int score)
        {
            // Only panel 0 is read and written, whatever panelPlayer is passed. If the text shows
            // 12 and score is -3, the panel is set to 9. Convert.ToInt32 throws on text that is
            // not a whole number.
            int value = Convert.ToInt32(panelPlayers[0].textGoldNum.text);
            int _value = value + score;
            panelPlayers[0].SetPlayerCoinNum(_value);
        }


        public IEnumerator playAnimation_PartnerScore()
        {
            for (int i = 0; i < 10; i++)
            {
                // Even rounds fly to endPostion and odd rounds to endPostion2, so ten rounds at
                // two seconds each give five to each endpoint.
                if (i % 2 == 0)
                {
                    Anim_PartnerScore anim = new Anim_PartnerScore(this, panelPlayers[0], endPostion.transform, 36);
                    anim.eventPartnerScoreAnimFinish = new Anim_PartnerScore.EventPartnerScoreAnimFinish(OnPartnerScoreAnimFinish);
                    anim.eventPartnerOneScoreAnimFinish = new Anim_PartnerScore.EventPartnerOneScoreAnimFinish(OnPartnerOneScoreAnimFinish);
                    anim.Play();
                }
                else
                {
                    Anim_PartnerScore anim = new Anim_PartnerScore(this, panelPlayers[0], endPostion2.transform, 36);
                    anim.eventPartnerScoreAnimFinish = new Anim_PartnerScore.EventPartnerScoreAnimFinish(OnPartnerScoreAnimFinish);
                    anim.eventPartnerOneScoreAnimFinish = new Anim_PartnerScore.EventPartnerOneScoreAnimFinish(OnPartnerOneScoreAnimFinish);
                    anim.Play();
                }

                yield return new WaitForSeconds(2f);
            }
        }

        /// <summary>
        /// 一个珠子动画结束回调函数
        /// </summary>
        /// <param name="panelPlayer"></param>
        /// <param name="score"></param>
        public void OnPartnerOneScoreAnimFinish(PanelPlayer panelPlayer, int score)
        {
            // Same update as OnOneCoinFlyAnimStart, run as each single bead finishes, so the total
            // climbs step by step during the animation.
            int value = Convert.ToInt32(panelPlayers[0].textGoldNum.text);
            int _value = value + score;
            panelPlayers[0].SetPlayerCoinNum(_value);
        }
        public void OnPartnerScoreAnimFinish(PanelPlayer panelPlayer, int coin)
        {
            // 入账动画
            {
                // Runs once the whole animation ends and plays the score animation for the full
                // coin total on panel 0.
                Anim_PanelPlayerScore anim = new Anim_PanelPlayerScore(this, panelPlayers[0], coin);
                anim.Play();
            }

        }

        public void OnPutPartnerAnimFinish(Partner partner, RedCostButton redCostButton)
        {
        }
    }
}
