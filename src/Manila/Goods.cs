/*
 * A goods item on the board with its id and coin value, plus the RedCostButton children found
 * under it at Start; GetRedCostButtons returns null before Start has run.
 */
using UnityEngine;
using LitJson;

namespace Manila
{
    public class Goods : MonoBehaviour
    {
        public int id;
        public int coinnum;

        private RedCostButton[] redCostButtons;

        public void Start()
        {
            redCostButtons = transform.GetComponentsInChildren<RedCostButton>();
        }

        public RedCostButton[] GetRedCostButtons ()
        {
            return redCostButtons;
        }

        public int GetCoinnum()
        {
            return coinnum;
        }
    }
}
