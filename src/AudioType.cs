/// <summary>
/// Carcassonne sound effects (CCS_AudioManager.PlayExfSound). Declared in the global namespace so
/// that it is the AudioType the Carcassonne files see, not UnityEngine.AudioType.
/// </summary>
public enum AudioType
{
    btn_click,
    put_tile,
    put_flag,
    game_lose,
    game_win,
    game_start,
    your_round,
    count_down,
    settle_account
}
