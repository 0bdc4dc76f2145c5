/*
 * Applies the chosen player count by showing only the matching seats under the player root, then
 * hides itself and starts the game.
 */
using UnityEngine;
using UnityEngine.UI;

public class Uno_ChoosePlayerNumDlg : MonoBehaviour
{
	public void OnClick_Choose(int num)
	{
        SetPlayersVisible(num);

		this.gameObject.SetActive(false);

		// 开始主流程
		Uno_GameController.Instance().StartGame();
	}

    public void SetPlayersVisible(int num)
    {
        /*
		 * 		0
		 * 	1		5
		 * 	2		4
		 * 		3
		 */

        //玩家顺序
        int[] arrPlayers = new int[] { 1, 0, 1, 0, 1, 0 };
        switch (num)
        {
            case 3:
                break;
            case 4:
				arrPlayers[3] = 1;
                break;
            case 5:
				arrPlayers[1] = 1;
				arrPlayers[5] = 1;
                break;
            case 6:
				arrPlayers[1] = 1;
				arrPlayers[3] = 1;
				arrPlayers[5] = 1;
                break;
            default:
                break;
        }

		Transform trans = Uno_GameController.Instance().GetPlayerRoot();
        for (int i = 0; i < arrPlayers.Length; i++)
        {
			trans.GetChild(i).gameObject.SetActive(arrPlayers[i] == 1);
        }

    }

}
