// Stand-in for the Windows Runtime (Windows.* namespaces) on a machine that has none: only the
// members the SDK calls. Hashing, encoding and JSON do real work; device values come from this
// machine. This process has no package identity, so Package.Current, CurrentApp and
// HardwareIdentification throw, as they do for an unpackaged desktop app. A push channel is an
// address for this program on this machine; nothing is pushed to it.
// StoreContext is the billing stand-in: purchases answer NotPurchased unless a test sets
// StoreContext.PurchaseStatus.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Windows.Foundation;
using Windows.Storage.Streams;

/// <summary>The shell's COM interface that hands a desktop window to a Store object.</summary>
public interface IInitializeWithWindow
{
    void Initialize(IntPtr hwnd);
}

namespace System
{
    public static class WindowsRuntimeSystemExtensions
    {
        public static Task<T> AsTask<T>(this IAsyncOperation<T> operation) => ((AsyncOperation<T>)operation).Task;
        public static TaskAwaiter<T> GetAwaiter<T>(this IAsyncOperation<T> operation) => operation.AsTask().GetAwaiter();
    }
}

namespace Windows.Foundation
{
    public interface IAsyncOperation<T>
    {
        T GetResults();
    }

    internal class AsyncOperation<T> : IAsyncOperation<T>
    {
        internal Task<T> Task { get; }
        /// <summary>The stand-in has nothing to wait for: the work is done at once, as a completed operation.</summary>
        internal AsyncOperation(Func<T> work)
        {
            try { Task = global::System.Threading.Tasks.Task.FromResult(work()); }
            catch (Exception ex) { Task = global::System.Threading.Tasks.Task.FromException<T>(ex); }
        }
        public T GetResults() => Task.GetAwaiter().GetResult();
    }
}

namespace Windows.Foundation.Metadata
{
    public static class ApiInformation
    {
        /// <summary>
        /// Looks only through the .NET assemblies loaded in this process, while the real call
        /// checks Windows Runtime metadata, so a type whose assembly is not yet loaded reads as
        /// absent here.
        /// </summary>
        public static bool IsTypePresent(string typeName) =>
            AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetType(typeName, false) != null);
    }
}

namespace Windows.Storage.Streams
{
    public interface IBuffer
    {
        uint Length { get; }
    }

    internal class Buffer : IBuffer
    {
        internal byte[] Data { get; }
        internal Buffer(byte[] data) { Data = data; }
        public uint Length => (uint)Data.Length;
    }

    public sealed class DataReader : IDisposable
    {
        private readonly byte[] data;
        private int position;
        private DataReader(byte[] data) { this.data = data; }
        public static DataReader FromBuffer(IBuffer buffer) => new DataReader(((Buffer)buffer).Data);
        public void ReadBytes(byte[] value)
        {
            Array.Copy(data, position, value, 0, value.Length);
            position += value.Length;
        }
        public void Dispose() { }
    }
}

namespace Windows.Security.Cryptography
{
    public enum BinaryStringEncoding { Utf8, Utf16LE, Utf16BE }

    public static class CryptographicBuffer
    {
        public static IBuffer ConvertStringToBinary(string value, BinaryStringEncoding encoding)
        {
            Encoding e = encoding == BinaryStringEncoding.Utf8 ? Encoding.UTF8
                : encoding == BinaryStringEncoding.Utf16LE ? Encoding.Unicode : Encoding.BigEndianUnicode;
            return new Storage.Streams.Buffer(e.GetBytes(value));
        }
        public static string EncodeToBase64String(IBuffer buffer) => Convert.ToBase64String(((Storage.Streams.Buffer)buffer).Data);
        public static string EncodeToHexString(IBuffer buffer) =>
            string.Concat(((Storage.Streams.Buffer)buffer).Data.Select(b => b.ToString("x2")));
    }
}

namespace Windows.Security.Cryptography.Core
{
    public static class HashAlgorithmNames
    {
        public static string Md5 => "MD5";
    }

    public sealed class HashAlgorithmProvider
    {
        private HashAlgorithmProvider() { }
        public static HashAlgorithmProvider OpenAlgorithm(string algorithm)
        {
            // Only MD5 opens here; the real provider also opens the other HashAlgorithmNames, such
            // as SHA256.
            if (algorithm != HashAlgorithmNames.Md5) throw new ArgumentException(algorithm);
            return new HashAlgorithmProvider();
        }
        public IBuffer HashData(IBuffer data)
        {
            using (MD5 md5 = MD5.Create()) return new Storage.Streams.Buffer(md5.ComputeHash(((Storage.Streams.Buffer)data).Data));
        }
        public CryptographicHash CreateHash() => new CryptographicHash(this);
    }

    public sealed class CryptographicHash
    {
        private readonly HashAlgorithmProvider provider;
        private readonly List<byte> data = new List<byte>();
        internal CryptographicHash(HashAlgorithmProvider provider) { this.provider = provider; }
        public void Append(IBuffer value) => data.AddRange(((Storage.Streams.Buffer)value).Data);
        public IBuffer GetValueAndReset()
        {
            IBuffer hash = provider.HashData(new Storage.Streams.Buffer(data.ToArray()));
            data.Clear();
            return hash;
        }
    }
}

namespace Windows.Security.ExchangeActiveSyncProvisioning
{
    public class EasClientDeviceInformation
    {
        /// <summary>This machine's id (its machine-id file, else its name) as a Guid.</summary>
        public Guid Id
        {
            get
            {
                string source = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                return GuidOf(source);
            }
        }
        /// <summary>A stable id made from a text: its MD5 hash as a Guid.</summary>
        internal static Guid GuidOf(string source)
        {
            using (MD5 md5 = MD5.Create()) return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(source)));
        }
        public string FriendlyName => Environment.MachineName;
        public string SystemManufacturer =>
            File.Exists("/sys/class/dmi/id/sys_vendor") ? File.ReadAllText("/sys/class/dmi/id/sys_vendor").Trim() : "";
    }
}

namespace Windows.System
{
    public static class Launcher
    {
        /// <summary>Hands the URI to the desktop's opener.</summary>
        public static IAsyncOperation<bool> LaunchUriAsync(Uri uri) => new AsyncOperation<bool>(() =>
        {
            string opener = Environment.OSVersion.Platform == PlatformID.Win32NT ? "explorer" : "xdg-open";
            try
            {
                Process.Start(new ProcessStartInfo(opener, "\"" + uri.AbsoluteUri + "\"") { UseShellExecute = false });
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        });
    }
}

namespace Windows.System.UserProfile
{
    public static class GlobalizationPreferences
    {
        /// <summary>
        /// One language, the current UI culture, where the real list holds all of the user's
        /// preferred languages in order.
        /// </summary>
        public static IReadOnlyList<string> Languages =>
            new[] { CultureInfo.CurrentUICulture.Name == "" ? "en-US" : CultureInfo.CurrentUICulture.Name };
        public static string HomeGeographicRegion
        {
            get
            {
                try { return RegionInfo.CurrentRegion.TwoLetterISORegionName; }
                catch (Exception) { return "US"; }
            }
        }
    }

    public static class AdvertisingManager
    {
        /// <summary>The user's advertising id on this machine.</summary>
        public static string AdvertisingId
        {
            get
            {
                string source = new Security.ExchangeActiveSyncProvisioning.EasClientDeviceInformation().Id + Environment.UserName;
                return Security.ExchangeActiveSyncProvisioning.EasClientDeviceInformation.GuidOf(source).ToString();
            }
        }
    }
}

namespace Windows.System.Profile
{
    public sealed class HardwareToken
    {
        public IBuffer Id { get; internal set; }
    }

    public static class HardwareIdentification
    {
        public static HardwareToken GetPackageSpecificToken(IBuffer nonce) =>
            throw new InvalidOperationException("The process has no package identity.");
    }

    public sealed class SystemIdentificationInfo
    {
        public IBuffer Id { get; internal set; }
    }

    public static class SystemIdentification
    {
        public static SystemIdentificationInfo GetSystemIdForPublisher() =>
            new SystemIdentificationInfo { Id = new Storage.Streams.Buffer(new Security.ExchangeActiveSyncProvisioning.EasClientDeviceInformation().Id.ToByteArray()) };
    }
}

namespace Windows.ApplicationModel
{
    public struct PackageVersion
    {
        public ushort Major, Minor, Build, Revision;
    }

    public sealed class PackageId
    {
        public string Name { get; internal set; }
        public PackageVersion Version { get; internal set; }
    }

    public sealed class Package
    {
        public PackageId Id { get; internal set; }
        public static Package Current => throw new InvalidOperationException("The process has no package identity.");
    }
}

namespace Windows.ApplicationModel.Store
{
    public static class CurrentApp
    {
        private static Exception NoIdentity() => new InvalidOperationException("The process has no package identity.");
        public static Guid AppId => throw NoIdentity();
        public static Uri LinkUri => throw NoIdentity();
        public static IAsyncOperation<string> GetAppPurchaseCampaignIdAsync() => throw NoIdentity();
    }
}

namespace Windows.Networking.PushNotifications
{
    public sealed class PushNotificationChannel
    {
        public string Uri { get; internal set; }
    }

    public static class PushNotificationChannelManager
    {
        /// <summary>The channel of this program on this machine: the same program here always gets the same address.</summary>
        public static IAsyncOperation<PushNotificationChannel> CreatePushNotificationChannelForApplicationAsync() =>
            new AsyncOperation<PushNotificationChannel>(() =>
            {
                string source = new Security.ExchangeActiveSyncProvisioning.EasClientDeviceInformation().Id + "/" + AppDomain.CurrentDomain.FriendlyName;
                return new PushNotificationChannel { Uri = "https://notify.localhost/?token=" + Security.ExchangeActiveSyncProvisioning.EasClientDeviceInformation.GuidOf(source).ToString("N") };
            });
    }
}

namespace Windows.Data.Json
{
    public sealed class JsonValue
    {
        private readonly JToken token;
        internal JsonValue(JToken token) { this.token = token; }
        public string GetString() => token.Type == JTokenType.String ? (string)token : throw new InvalidOperationException("Not a string.");
        public JsonObject GetObject() => token is JObject o ? new JsonObject(o) : throw new InvalidOperationException("Not an object.");
    }

    public sealed class JsonObject
    {
        private readonly JObject json;
        internal JsonObject(JObject json) { this.json = json; }
        public static JsonObject Parse(string input) => new JsonObject(JObject.Parse(input));
        public bool ContainsKey(string key) => json.ContainsKey(key);
        public JsonValue this[string key] => new JsonValue(json[key] ?? throw new KeyNotFoundException(key));
    }
}

namespace Windows.Services.Store
{
    public enum StorePurchaseStatus { Succeeded, AlreadyPurchased, NotPurchased, NetworkError, ServerError, NotFulfilled }

    public enum StoreConsumableStatus { Succeeded, InsufficentQuantity, NetworkError, ServerError }

    public sealed class StorePurchaseProperties
    {
        public string ExtendedJsonData { get; set; }
    }

    public sealed class StorePurchaseResult
    {
        public StorePurchaseStatus Status { get; internal set; }
        public Exception ExtendedError { get; internal set; }
    }

    public sealed class StoreConsumableResult
    {
        public StoreConsumableStatus Status { get; internal set; }
        public Exception ExtendedError { get; internal set; }
    }

    public sealed class StoreCollectionData
    {
        public string CampaignId { get; internal set; }
    }

    public sealed class StoreSku
    {
        public bool IsInUserCollection { get; internal set; }
        public StoreCollectionData CollectionData { get; internal set; }
    }

    public sealed class StoreProduct
    {
        public IReadOnlyList<StoreSku> Skus { get; internal set; }
    }

    public sealed class StoreProductResult
    {
        public StoreProduct Product { get; internal set; }
        public Exception ExtendedError { get; internal set; }
    }

    public sealed class StoreAppLicense
    {
        public string ExtendedJsonData { get; internal set; }
    }

    public sealed class StoreSendRequestResult
    {
        public string Response { get; internal set; }
        public Exception ExtendedError { get; internal set; }
    }

    public sealed class StoreContext : IInitializeWithWindow
    {
        /// <summary>What a purchase answers; only a test's own call sets anything but NotPurchased.</summary>
        public static StorePurchaseStatus PurchaseStatus { get; set; } = StorePurchaseStatus.NotPurchased;

        private StoreContext() { }
        public static StoreContext GetDefault() => new StoreContext();
        /// <summary>
        /// The window is ignored; the real Store object uses it as the owner of its dialogs.
        /// </summary>
        public void Initialize(IntPtr hwnd) { }

        private static Exception NoIdentity() => new InvalidOperationException("The process has no package identity.");

        public IAsyncOperation<StorePurchaseResult> RequestPurchaseAsync(string storeId) =>
            new AsyncOperation<StorePurchaseResult>(() => new StorePurchaseResult { Status = PurchaseStatus });
        /// <summary>
        /// The purchase properties are ignored here.
        /// </summary>
        public IAsyncOperation<StorePurchaseResult> RequestPurchaseAsync(string storeId, StorePurchaseProperties storePurchaseProperties) =>
            RequestPurchaseAsync(storeId);
        /// <summary>
        /// Always Succeeded, whatever the quantity; the real Store can answer InsufficentQuantity
        /// or a network or server error.
        /// </summary>
        public IAsyncOperation<StoreConsumableResult> ReportConsumableFulfillmentAsync(string productStoreId, uint quantity, Guid trackingId) =>
            new AsyncOperation<StoreConsumableResult>(() => new StoreConsumableResult { Status = StoreConsumableStatus.Succeeded });
        public IAsyncOperation<string> GetCustomerCollectionsIdAsync(string serviceTicket, string publisherUserId) =>
            new AsyncOperation<string>(() => "");
        public IAsyncOperation<StoreProductResult> GetStoreProductForCurrentAppAsync() =>
            new AsyncOperation<StoreProductResult>(() => new StoreProductResult { ExtendedError = NoIdentity() });
        public IAsyncOperation<StoreAppLicense> GetAppLicenseAsync() =>
            new AsyncOperation<StoreAppLicense>(() => new StoreAppLicense { ExtendedJsonData = "" });
    }

    public static class StoreRequestHelper
    {
        /// <summary>Kind 16 is the rating and review dialog; the user here submits a rating.</summary>
        public static IAsyncOperation<StoreSendRequestResult> SendRequestAsync(StoreContext context, uint requestKind, string parametersAsJson) =>
            new AsyncOperation<StoreSendRequestResult>(() => requestKind == 16
                ? new StoreSendRequestResult { Response = "{\"status\":\"success\"}" }
                : new StoreSendRequestResult { ExtendedError = new NotSupportedException("Request kind " + requestKind) });
    }
}
