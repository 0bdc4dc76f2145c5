using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// End of game: win or lose, both players' scores and the local player's rewards.
/// </summary>
public class Duel_PanelGameOver : MonoBehaviour
{
    [SerializeField]
    private GameObject imageWin;
    [SerializeField]
    private GameObject imageLose;
    [SerializeField]
    private Text textSelfScore;
    [SerializeField]
    private Text textOppoScore;
    [SerializeField]
    private Text textExp;
    [SerializeField]
    private Text textGold;
    [SerializeField]
    private Text textStanding;

    private int selfScore;
    private int oppoScore;

    /// <summary>
    /// Takes the scores as they stand: after the final count, or at a win before it (military,
    /// science or concession).
    /// </summary>
    public void CalculateScore()
    {
        selfScore = Duel_Game.Instance().GetSelfPlayerInfo().score;
        oppoScore = Duel_Game.Instance().GetOppoPlayerInfo().score;
    }

    public void Show(Duel_GameOverData gameOverData)
    {
        if (gameOverData == null)
        {
            return;
        }
        gameObject.SetActive(true);
        int selfId = Duel_Game.Instance().GetSelfPlayerInfo().playerId;
        bool isWin = gameOverData.winner == selfId;
        imageWin.SetActive(isWin);
        imageLose.SetActive(!isWin);
        Duel_AudioManager.Instance.PlayGameSound(isWin ? "Sound_GameWin" : "Sound_GameLose");

        // The server's scores, when sent, stand over the ones counted here.
        CalculateScore();
        if (gameOverData.playerlist != null)
        {
            foreach (Duel_GameOverData.Duel_GameOverPlayerInfo player in gameOverData.playerlist)
            {
                if (player.playerId == selfId)
                {
                    selfScore = player.score;
                    textExp.text = "+" + player.addExp;
                    textGold.text = "+" + player.addGold;
                    textStanding.text = (player.addStanding >= 0 ? "+" : "") + player.addStanding;
                }
                else
                {
                    oppoScore = player.score;
                }
            }
        }
        textSelfScore.text = selfScore.ToString();
        textOppoScore.text = oppoScore.ToString();
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }
}
