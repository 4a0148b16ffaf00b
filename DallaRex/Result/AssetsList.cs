/*
 * XML root named Assets; each repeated Asset child becomes one AssetsInfo entry in the list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DallaRex.Result
{
    [XmlRoot("Assets")]
    public sealed class AssetsList
    {
        [XmlElement("Asset")]
        public List<AssetsInfo> Assets { get; set; }
    }
}
