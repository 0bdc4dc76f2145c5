namespace Avalon
{
    /// <summary>
    /// 组队投票
    /// </summary>
    public enum VOTE_RESULT
    {
        VOTE_REJECT = 0,
        VOTE_AGREE = 1
    }
}
