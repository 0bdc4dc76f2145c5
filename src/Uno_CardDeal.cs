/*
 * Holds a card object, a used flag and a count, with no behaviour.
 */
using UnityEngine;

public class Uno_CardDeal
{
    public GameObject gameObj = null;
    public bool bUsed = false;
	public int nCurCount = 0;
}
