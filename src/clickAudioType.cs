/// <summary>
/// 按钮音效，即GVoiceControl.clickAudio的下标（MillionsOfDollars、Saboteur）
/// </summary>
public enum clickAudioType
{
    /// <summary>
    /// Members are numbered from 0 in declaration order, so inserting one shifts every later index.
    /// </summary>
    BtnClick,
    BtnPopWindowClick,
    BtnReturn,
    BtnExplain,
    BtnChooseRole,
    BtnChooseCard,
    CardPlayOut,
    Insisit,
    Quit
}
