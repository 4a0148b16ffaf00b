/*
 * Maps the attributes of a DigitalGoods XML element; Price is kept as text while Count is parsed
 * as an int, so non-numeric Count text makes deserialization fail.
 */
using System.Xml.Serialization;

namespace DallaRex.Result
{
    public sealed class DigitalGoods
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("Tag")]
        public string Tag { get; set; }

        [XmlAttribute("Price")]
        public string Price { get; set; }

        [XmlAttribute("Count", DataType = "int")]
        public int Count { get; set; }

    }
}
