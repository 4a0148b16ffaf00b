/*
 * Copies ApplicationManager.PushUri when constructed; later changes to that value do not update
 * UriResult.
 */
using DallaRex.Utils;
namespace DallaRex.Result
{
    public class PushUriResult
    {
        public string UriResult
        {
            get; set;
        }

        public PushUriResult()
        {
            this.UriResult = ApplicationManager.PushUri;
        }
    }
}
