/*
 * Holds payment verification reply fields; each PaymentService verify method fills only some of
 * them.
 */
namespace DallaRex.Result
{
    public class MsPayVerifyResult
	{
        public int ErrorCode { get; set; }
        public string ResCode { get; set; }
        public string ResData { get; set; }

        public string OrderId { get; set; }
        public string Status { get; set; }


    }
}
