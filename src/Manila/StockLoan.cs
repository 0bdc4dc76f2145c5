/*
 * Numbers the four actions a stock loan can pay for. RedCostButton sets LOAN_TYPE_PUTPARTNER
 * before checking coin, and it ignores any loan completion of another type.
 */
namespace Manila
{
    public class StockLoan
    {
        public const int LOAN_TYPE_BIDDIRECTOR = 1;
        public const int LOAN_TYPE_BUYSTOCK = 2;
        public const int LOAN_TYPE_PUTPARTNER = 3;
        public const int LOAN_TYPE_SKIP_ACTION = 4;
    }
}
