/*
 * Records which ship has arrived at this port and whether it has; Init clears only the arrival
 * flag and leaves the last ship reference in place.
 */
using UnityEngine;

namespace Manila
{
    public class Port : MonoBehaviour
    {
        private Ship ship;
        private bool isArrived;

        public void Init()
        {
            isArrived = false;
        }

        public void setShipArrived(Ship ship, bool isArrived)
        {
            this.ship = ship;
            this.isArrived = isArrived;
        }

        public bool isShipArrived()
        {
            return isArrived;
        }

        public Ship GetArrivedShip()
        {
            return ship;
        }
    }
}
