/// <summary>
/// 常用数值
/// </summary>
public class Art_GlobalNumValues
{
    /// <summary>
    /// Compile-time constants, copied into callers; each value matches its name.
    /// </summary>
    public const int INT_ZERO = 0;
    public const int INT_ONE = 1;
    public const int INT_TWO = 2;
    public const int INT_THREE = 3;
    public const int INT_FIVE = 5;
    public const float ZERO_POINT_FIVE_FLOAT = 0.5f;
}
