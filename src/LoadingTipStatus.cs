/// <summary>
/// 列表下拉刷新/上拉加载的提示状态
/// </summary>
public enum LoadingTipStatus
{
    None,
    WaitRelease,
    WaitLoad,
    Loaded
}
