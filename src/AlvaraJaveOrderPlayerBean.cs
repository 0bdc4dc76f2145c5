/*
 * Per-player score record with a player id and three scores.
 */
using UnityEngine;

public class AlvaraJaveOrderPlayerBean
{
    public int playerId;

    public int score;

    public int score1;

    public int score2;
}
