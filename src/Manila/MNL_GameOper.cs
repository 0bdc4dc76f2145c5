/*
 * Each member's number equals a StockLoan loan type, so an operation casts directly to its loan
 * type number.
 */
namespace Manila
{
    //需要花钱的操作，与 StockLoan.LOAN_TYPE_* 同值
    public enum MNL_GameOper
    {
        BidDirector = StockLoan.LOAN_TYPE_BIDDIRECTOR,
        BuyStock = StockLoan.LOAN_TYPE_BUYSTOCK,
        PutPartner = StockLoan.LOAN_TYPE_PUTPARTNER
    }
}
