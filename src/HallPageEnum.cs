/// <summary>
/// 大厅页面类型，数值即HallBottomDlg.pages的下标
/// </summary>
public enum HallPageEnum
{
    main = 0,
    rank = 2,
    personal = 4,
    Competition
}
