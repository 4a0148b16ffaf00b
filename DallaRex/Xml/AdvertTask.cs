/*
 * Holds one advert task entry, filled from XML attributes by XmlParse.ParseAdvertTask.
 */
namespace DallaRex.Xml
{
    class AdvertTask
    {
        internal long AdvertId { get; set; }
        internal string AdvertKey { get; set; }
        internal string AppKey { get; set; }
        internal string PfnName { get; set; }
    }
}
