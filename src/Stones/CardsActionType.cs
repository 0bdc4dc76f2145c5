namespace Stones
{
    /// <summary>
    /// Action codes of a noble claim, as in the server's results.
    /// </summary>
    public enum CardsActionType
    {
        Noble = 5,//选择贵族
        ReserveNoble = 15,//预约贵族
        Gift = 17//领取预约的贵族
    }
}
