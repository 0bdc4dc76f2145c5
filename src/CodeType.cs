/// <summary>
/// 验证码类型：注册、找回密码、绑定手机
/// </summary>
public enum CodeType
{
    SendCode,
    SendForgetCode,
    SendBindPhone
}
