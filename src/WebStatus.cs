//http请求返回状态
public enum WebStatus
{
    /// <summary>
    /// Each member has an explicit number, so an unset WebStatus field, which holds 0, reads as
    /// Failed.
    /// </summary>
    Failed = 0,
    Success = 1,
    ServerError = 2,
    UserUnRegist = 3,
}
