using DallaRex.Result;
using DallaRex.Service;
using System.Threading.Tasks;

namespace DallaRex.Interface
{
    static class IPay
    {
        internal static Task<AssetsList> UseAssetsAsync()
        {
            return PayService.Assets();
        }

        /// <summary>
        /// Consumes one asset; true when the server accepted it.
        /// </summary>
        internal static async Task<bool> AssetIdAsync(string id)
        {
            return (await PayService.AssetId(id)).IsComplete == 1;
        }
    }
}
