/*
 * Stores the round's prize figures and boosted role, all as plain ints.
 */
namespace MillionsOfDollars
{
    /// <summary>
    /// 本轮生辰纲
    /// </summary>
    public class RoundTargetData
    {
        public int dollars;//银票，万两
        public int ticket;//保证金，万
        public int buffRole;//加成角色，0为无
    }
}
