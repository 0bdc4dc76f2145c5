/// <summary>
/// 主界面页面，数值即UpPanel子节点及BottomPanel按钮的下标
/// </summary>
public enum MainPage
{
    Encyclopedia,
    Info,
    PK,
    Gang,
    Personal
}
