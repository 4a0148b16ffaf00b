using DallaRex.Result;
using DallaRex.Service;
using System.Threading.Tasks;

namespace DallaRex.Interface
{
    public static class IPay
    {
        public static Task<AssetsList> UseAssetsAsync()
        {
            return PayService.Assets();
        }

        /// <summary>
        /// Consumes one asset; true when the server accepted it.
        /// </summary>
        public static async Task<bool> AssetIdAsync(string id)
        {
            return (await PayService.AssetId(id)).IsComplete == 1;
        }
    }
}
