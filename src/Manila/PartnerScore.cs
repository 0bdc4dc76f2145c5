/*
 * Pairs a position with a coin amount; PlayerScore keeps a list of these for each player.
 */
namespace Manila
{
    public class PartnerScore
    {
        public int position;
        public int coin;
    }
}
