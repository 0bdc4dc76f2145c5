/// <summary>
/// 进入商店的场景，商店返回时回到该场景
/// </summary>
public enum CallScene
{
    Login,
    Hall
}
