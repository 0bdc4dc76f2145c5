namespace Avalon
{
    /// <summary>
    /// 任务结果
    /// </summary>
    public enum QESRESULT
    {
        QES_SUCCESS = 1
    }
}
