/*
 * Holds the result text of a bind reply, set by XmlParse.ParseBind.
 */
namespace DallaRex.Xml
{
    class Bind
    {
        internal string Result { get; set; }
    }
}
