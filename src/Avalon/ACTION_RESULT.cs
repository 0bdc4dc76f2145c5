namespace Avalon
{
    /// <summary>
    /// 任务投票
    /// </summary>
    public enum ACTION_RESULT
    {
        ACTION_FAIL = 0,
        ACTION_SUCCESS = 1
    }
}
