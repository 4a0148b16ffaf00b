/*
 * Holds the result text and age value read by XmlParse.ParseIfAntiResult.
 */
namespace DallaRex.Xml
{
    class AntiAddition
    {
        internal string Result { get; set; }
        internal int AntiAge { get; set; }
    }
}
