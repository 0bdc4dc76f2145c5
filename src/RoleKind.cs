//玩家本局的身份
public enum RoleKind
{
    /// <summary>
    /// Undefine is 0, the default value, so a role that has not been set reads as Undefine.
    /// </summary>
    Undefine,
    Jack,       //杰克
    Detective   //警探
}
