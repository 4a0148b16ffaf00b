/*
 * Holds a single IsComplete flag describing a payment outcome.
 */
namespace DallaRex.Xml
{
    class Payment
    {
        internal int IsComplete { get; set; }
    }
}
