/*
 * A single die that tumbles at random and then settles on a preset face. StayNum must be called
 * before StartRock, which takes the target rotation for that face from a six-entry table indexed
 * by face minus one. Update spins freely until the first slowdown two seconds in, then eases
 * toward the target each frame.
 */
using UnityEngine;

namespace Manila
{
    public class Dice : MonoBehaviour
    {
        private int num;
        private Vector3[] DICE_NUM_ROTATION = new Vector3[]{ new Vector3(349, 167, 181), new Vector3(374, 348, 177), new Vector3(285, 358, 260), 
                                                            new Vector3(356, 259, 166), new Vector3(358, 259, 77), new Vector3(283, 357, 172) };
        private Vector3 radomDirection = new Vector3();
        private const float NORMAL_SPEED = 15f;
        private const float REDUCE_SPEED = -1.5f;
        private float speed;
        private bool isSpeedReduce;
        private Vector3 currentRotation = new Vector3();
        private Vector3 finalNumRotation = new Vector3();

        public void StartRock()
        {
            speed = NORMAL_SPEED;
            isSpeedReduce = false;
            CancelInvoke();
            // Every 0.3 seconds speed drops by 1.5; from 15, the eleventh drop makes it -1.5 about
            // five seconds after StartRock, and Update then stops moving the die.
            InvokeRepeating("SpeedReduce", 2, 0.3f);
            finalNumRotation = DICE_NUM_ROTATION[num - 1];
        }

        void Update()
        {
            if (speed >= 0)
            {
                if (!isSpeedReduce)
                {
                    Vector3 randomDrection = new Vector3(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
                    // Random positive parts are added to the old direction and renormalized, so
                    // the spin axis drifts gradually instead of jumping each frame.
                    radomDirection = Vector3.Normalize(radomDirection + randomDrection);
                    transform.Rotate(radomDirection * speed);

                    currentRotation = transform.eulerAngles;
                }
                else
                {
                    // Moves 3% of the remaining Euler-angle gap each frame, so the die approaches
                    // the target face in ever smaller steps.
                    Vector3 dir = currentRotation + (finalNumRotation - currentRotation) * 0.03f;
                    transform.eulerAngles = dir;
                    currentRotation = dir;
                }
            }
        }

        private void SpeedReduce()
        {
            isSpeedReduce = true;
            speed = speed + REDUCE_SPEED;
        }

        public void StayNum(int num)
        {
            this.num = num;
        }

        public int GetStayNum()
        {
            return num;
        }

        public void Stop()
        {
            CancelInvoke();
            speed = 0;
        }
    }
}
