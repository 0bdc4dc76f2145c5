/*
 * Lets the closure run playerChoosed on the game held in its locals object, passing the player
 * held there too.
 */
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;



namespace Stones
{
    public partial class StonesGame:AlvaraGameControl
    {
		private sealed partial class ChoosedClosure
		{
			/// <summary>
			/// Passes thePlayer to game.playerChoosed.
			/// </summary>
			internal void CallPlayerChoosed()
			{
				this.locals.game.playerChoosed(this.locals.thePlayer);
			}
		}
    }
}
