/*
 * Holds one player's waste objects in a list that starts empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Bricks
{
    public class PlayerWasteBean
    {
        public List<GameObject> wasteBrakes = new List<GameObject>();
    }
}
