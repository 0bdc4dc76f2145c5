/// <summary>
/// 流程音效，即GVoiceControl.processAudio的下标（MillionsOfDollars、Saboteur）
/// </summary>
public enum processAudioType
{
    /// <summary>
    /// Members are numbered from 0 in declaration order, up to Lose at 29, so the audio list these
    /// values index needs 30 entries, and inserting a member shifts every later one.
    /// </summary>
    Start,
    StartNewRound,
    StartTurn,
    ChooseRole,
    StartSpeak,
    EndSpeak,
    CountDown,
    CountDown10S,
    Left10S,
    Left5S,
    Deal,
    Threaten,
    CostMoney,
    GaomizheOut,
    BaotuOut,
    SijiOut,
    EgunOut,
    MoushiOut,
    RobFail,
    GetCard,
    Abandon,
    Broke,
    Repair,
    Peek,
    Destroy,
    TreasureGold,
    TreasureStone,
    PopWindow,
    Win,
    Lose
}
