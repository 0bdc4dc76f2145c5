/// <summary>
/// Holds a single layout constant, the navigation bar offset, as a compile-time int.
/// </summary>
public class NumberDefine
{
    //iPhoneX导航栏高度
    public const int phoneXNavigationBarOffset = 148;
}
