/*
 * Shows three dice rolling to supplied results and reports those results when done. showDicesRock
 * takes one die per goods id from the dices pool, parents each to a slot and starts it on its
 * result. Six seconds later DismissDicesRockWithResult hides the dice, stops the looping sound and
 * raises the result event. ForceStopDicesRock cancels that pending call, so no event is raised.
 */
using UnityEngine;

namespace Manila
{
    public class DicesRock : MonoBehaviour
    {
        public delegate void EventHandler(int[] nums);

        public event EventHandler onDicesRockResultEvent;

        public GameObject position1;
        public GameObject position2;
        public GameObject position3;

        public Dice[] dices;
        private Dice[] rockDices;
        private int[] stayNums = new int[3];

        public void showDicesRock(int[] goodsIds, int[] dicenums)
        {
            if (goodsIds.Length == 3)
            {
                rockDices = new Dice[goodsIds.Length];
                // Goods ids index the dices array directly, so each goods type has its own die
                // object reused across rolls.
                rockDices[0] = dices[goodsIds[0]];
                rockDices[0].transform.SetParent(position1.transform);
                rockDices[0].transform.localPosition = Vector3.zero;

                rockDices[1] = dices[goodsIds[1]];
                rockDices[1].transform.SetParent(position2.transform);
                rockDices[1].transform.localPosition = Vector3.zero;

                rockDices[2] = dices[goodsIds[2]];
                rockDices[2].transform.SetParent(position3.transform);
                rockDices[2].transform.localPosition = Vector3.zero;

                for (int i = 0; i < rockDices.Length; i++)
                {
                    rockDices[i].gameObject.SetActive(true);
                }
            }

            if (dicenums.Length == 3)
            {
                // The caller's array is kept by reference and later passed to the result event.
                stayNums = dicenums;
                for (int i = 0; i < rockDices.Length; i++)
                {
                    rockDices[i].StayNum(dicenums[i]);
                    rockDices[i].StartRock();
                }
            }

            // Six seconds outlasts the dice settling, which ends about five seconds after
            // StartRock.
            Invoke("DismissDicesRockWithResult", 6f);
            AudioManager_Manila.Instance.PlayLongSound(MNL_MainGame.Instance().resourceRoot.clip_Rock_Dice);
        }

        public void DismissDicesRockWithResult()
        {
            DismissDicesRock();
            onDicesRockResultEvent(stayNums);

        }

        public void DismissDicesRock()
        {
            if (rockDices != null)
            {
                for (int i = 0; i < rockDices.Length; i++)
                {
                    rockDices[i].gameObject.SetActive(false);
                }
            }
            AudioManager_Manila.Instance.StopLongSound();
        }

        public void ForceStopDicesRock()
        {
            // Cancelling first removes the pending result call, so a forced stop raises no result
            // event.
            CancelInvoke();
            if (rockDices != null)
            {
                for (int i = 0; i < rockDices.Length; i++)
                {
                    rockDices[i].Stop();
                }
            }
            DismissDicesRock();
        }
    }
}
