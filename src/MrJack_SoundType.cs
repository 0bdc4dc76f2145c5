/// <summary>
/// Each member picks the matching clip in MrJack_SoundManager.PlayExfSound.
/// </summary>
public enum MrJack_SoundType
{
    btn_click,
    chess_move,
    choose_card,
    game_start,
    game_win,
    game_lose
}
