/*
 * Success flag, 1 or 0, returned by several XmlParse methods for server replies.
 */
namespace DallaRex.Xml
{
    class ConfirmResult
    {
        internal int IsComplete { get; set; }

    }
}
