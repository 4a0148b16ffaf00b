// PLACEHOLDER
using System.Threading.Tasks;
namespace DallaRex.Service { class AdvertService {
internal static Task<DallaRex.Xml.Advertplace> loadAdvert(string placeKey, bool isOnlyPic) { return null; }
internal static void showAdvert(string placeKey, string advertKey, string resId) { }
internal static Task<bool> installStatusAdvert(string placeKey, string advertKey, string resId, bool installed) { return null; }
internal static string ExitAdvert(string placeKey, string advertKey, string resId, bool installed) { return null; }
internal static void GetInstaillAdvert(string appKeys) { }
internal static Task AdvertTaskAsync() { return Task.CompletedTask; }
} }
