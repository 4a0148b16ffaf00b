// PLACEHOLDER
namespace DallaRex { public static class AdvertManager { internal static void FireCloseAdvertEvents(string s) { } internal static void FireClickAdvertEvents(string s) { } internal static bool DetectInstall(string pfnName) { return false; } } }
