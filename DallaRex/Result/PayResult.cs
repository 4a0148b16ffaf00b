/*
 * Holds a payment's outcome as text fields plus an IsComplete flag; ToString writes all six values
 * into one key=value line in a fixed order.
 */
namespace DallaRex.Result
{
    public class PayResult
    {
        public string Comment { get; set; }

        public string OrderKey { get; set; }

        public string Amount { get; set; }

        public string Result { get; set; }

        public int IsComplete { get; set; }

        public string GoodsKey { get; set; }

        public override string ToString()
        {
            return string.Format("Result={0},IsComplete={1},GoodsKey={2},OrderKey={3},Amount={4},Comment={5}", Result, IsComplete, GoodsKey, OrderKey, Amount, Comment);
        }
    }
}
