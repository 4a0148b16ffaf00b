/*
 * Guest account credentials parsed by XmlParse.ParseGuest, with IsComplete 1 on success.
 */
namespace DallaRex.Xml
{
    class Guest
    {
        internal int IsComplete { get; set; }

        internal string Account { get; set; }

        internal string Password { get; set; }
    }
}
