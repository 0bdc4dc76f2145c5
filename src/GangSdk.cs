/// <summary>
/// gangsdk服务器数据的字段名
/// </summary>
public class GangSdk
{
    public const string status = "status";
    public const string message = "message";
}
