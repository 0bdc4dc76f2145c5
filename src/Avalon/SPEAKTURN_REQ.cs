namespace Avalon
{
    /// <summary>
    /// 发言顺序请求
    /// </summary>
    public enum SPEAKTURN_REQ
    {
        REQ_UNAGREE = 0,
        REQ_AGREE = 1
    }
}
