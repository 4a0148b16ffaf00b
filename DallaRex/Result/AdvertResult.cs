/*
 * Holds a single integer height value through a public settable property.
 */
namespace DallaRex.Result
{
    public class AdvertResult
    {
        public int height { get; set; }
    }
}
