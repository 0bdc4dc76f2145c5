/// <summary>
/// A choice offered when the server asks how many robots join the game.
/// </summary>
public class Spice_SelectRobotItem
{
    public int robotNum;    //机关人数量
}
