/*
 * Reordering the members changes which bgAudio entry each name plays.
 */
namespace MillionsOfDollars
{
    /// <summary>
    /// 背景音效，即bgAudio的下标
    /// </summary>
    public enum bgAudioType
    {
        Start,
        Fenzang,
        Win,
        Lose
    }
}
