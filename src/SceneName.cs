/// <summary>
/// Names the scenes as string constants: login, hall and a switch scene.
/// </summary>
public class SceneName
{
    public const string Login = "Login";
    public const string Hall = "Hall";
    public const string Switch = "Switch";
}
