using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;



namespace Stones
{
    public partial class StonesGame:AlvaraGameControl
    {
		private sealed partial class ub
		{
			/// <summary>
			/// Passes thePlayer to dsu.playerChoosed.
			/// </summary>
			internal void dtw()
			{
				this.dtt.dsu.playerChoosed(this.dtt.thePlayer);
			}
		}
    }
}
