//身份牌的查看方：抽到身份牌、能看到牌面的一方（杰克）
public static class ROLE_KIND
{
    /// <summary>
    /// Fixed to RoleKind.Jack, so any comparison with INSPECTOR is a comparison with Jack.
    /// </summary>
    public const RoleKind INSPECTOR = RoleKind.Jack;
}
