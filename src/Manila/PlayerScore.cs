/*
 * Groups one player's per-position partner scores with a total, keyed by user id and seat.
 */
using System.Collections.Generic;

namespace Manila
{
    public class PlayerScore
    {
        public int userid;
        public int seatnum;
        public List<PartnerScore> score;
        public int totalscore;
    }
}
