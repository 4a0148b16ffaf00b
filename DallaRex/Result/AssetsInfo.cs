/*
 * Maps one Asset XML element, taking Id and Comment from attributes and goods details from a
 * nested DigitalGoods element. ReportFulfillmentAsync passes this asset's Id to
 * Interface.IPay.AssetIdAsync and returns that task.
 */
using System.Xml.Serialization;

namespace DallaRex.Result
{
    public sealed class AssetsInfo
    {
        [XmlAttribute("Id")]
        public string Id { get; set; }

        [XmlAttribute("Comment")]
        public string Comment { get; set; }

        [XmlElement("DigitalGoods")]
        public DigitalGoods DigitalGoods { get; set; }

        public System.Threading.Tasks.Task<bool> ReportFulfillmentAsync()
        {
            return Interface.IPay.AssetIdAsync(Id);
        }
    }
}
