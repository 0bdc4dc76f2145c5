//卡卡颂背景音乐
public enum BgAudioType
{
    /// <summary>
    /// The first member has value 0, the default of an unset field.
    /// </summary>
    unknow,
    hall,
    game
}
