//情书的运行模式
public enum LLRunMode
{
    Net,            //网络对战
    /// <summary>
    /// Play is an alias of Net, so a switch cannot have cases for both.
    /// </summary>
    Play = Net,     //自己在座位上打牌
    AI,             //人机对战
    Watch,          //观战
    PlayVideo       //录像回放
}
