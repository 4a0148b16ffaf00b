/*
 * Plain data for one country: its code, two name forms and its telephone area code.
 */
namespace DallaRex.Service
{
    public class CountryCode
    {
        public string Code { get; set; }

        public string CountryEnglish { get; set; }

        public string Country { get; set; }

        public string TelAreaCode { get; set; }
    }
}
