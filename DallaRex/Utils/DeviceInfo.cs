/*
 * Collects device, locale, package and store details for the running app, mostly as read-only
 * properties that either return a constant or query Windows APIs on each read. Almost every lookup
 * sits in a try/catch that swallows the exception and returns an empty string, so callers get ""
 * instead of an error when an API is unavailable. DeviceId prefers the id from the shared
 * EasClientDeviceInformation field and falls back to a hash of five WMI-read hardware strings only
 * when that fails. The two async methods, GetPushUri and GetCid, must be awaited and also yield an
 * empty string on failure.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows.Forms;

using Windows.Foundation.Metadata;
using Windows.Networking.PushNotifications;
using Windows.Storage.Streams;
using Windows.System.Profile;
using Windows.Services.Store;
using Windows.Data.Json;

namespace DallaRex.Utils
{
    class DeviceInfo
    {
        /// <summary>
        /// OSName, OSVersion, SDKVersion, the view size and AppPlatformVersion return fixed values
        /// and never query the system; OSName and OSVersion return the same text.
        /// </summary>
        internal String OSName
        {
            get { return "win32"; }
        }
        internal String OSVersion
        {
            get { return "win32"; }
        }
        internal String SDKVersion
        {
            get { return "1.2.5.0"; }
        }
        internal double ViewWidth
        {
            get { return 800; }
        }
        internal double ViewHeight
        {
            get { return 800; }
        }
        internal String AppPlatformVersion
        {
            get { return "10.0"; }
        }
        internal String Language
        {
            get
            {
                // Takes the first entry of the user's preferred language list; unlike the other
                // lookups this has no try/catch, so any exception here reaches the caller.
                return Windows.System.UserProfile.GlobalizationPreferences.Languages[0];
            }
        }

        /// <summary>
        /// Created once per DeviceInfo instance and shared by DeviceManuFacturer, DeviceId and
        /// DeviceName, each of which reads its property on every access.
        /// </summary>
        private Windows.Security.ExchangeActiveSyncProvisioning.EasClientDeviceInformation easClientDeviceInfo = new Windows.Security.ExchangeActiveSyncProvisioning.EasClientDeviceInformation();

        internal String ScaleFactor
        {
            get
            {
                return "1.0";
            }
        }

        internal String DeviceManuFacturer
        {
            get
            {
                String deviceManuFacturer = "";
                try
                {
                    deviceManuFacturer = easClientDeviceInfo.SystemManufacturer;
                }
                catch (Exception)
                {
                }
                return deviceManuFacturer;
            }
        }
        internal String DeviceId
        {
            get
            {
                String deviceID = "";
                try
                {
                    // The Id is a Guid whose hyphenated text is 36 ASCII characters, so the Base64
                    // result is 48 characters with no padding (36 bytes divide evenly by 3).
                    deviceID = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(easClientDeviceInfo.Id.ToString()));
                }
                catch (Exception)
                {
                }
                // A non-empty Base64 string is always produced when the try succeeds, so this
                // fallback runs only after the try above threw.
                if (deviceID == "")
                {
                    // Each helper returns a placeholder rather than throwing, so the hash is
                    // always computed; changing the order or set of parts changes the id produced
                    // for the same machine.
                    deviceID = StrHelper.Md5Hash(GetMotherBoardID() + getBiosSerial() + GetCpuID() + GetDiskDriveID() + GetMacAddress());
                }
                return deviceID;
            }
        }


        private string GetMotherBoardID()
        {
            string sBoardID = "";
            try
            {
                // Only the first baseboard instance is read because of the break below.
                using (var oMClass = new System.Management.ManagementClass("Win32_BaseBoard"))
                using (var instances = oMClass.GetInstances())
                foreach (var oM in instances)
                {
                    // A null SerialNumber value throws here and is caught, giving "unknown".
                    sBoardID = oM.Properties["SerialNumber"].Value.ToString();
                    break;
                }
            }
            catch
            {
                sBoardID = "unknown";
            }

            // Every call logs the value it found, including the placeholder.
            ErrorLog.ErrorInfo(string.Format("BoardID=" + sBoardID));
            return sBoardID;
        }

        public static string getBiosSerial()
        {
            String biosSerialNumber = "";
            try
            {
                // There is no break in this loop, so with several BIOS instances the serial of the
                // last one wins.
                using (System.Management.ManagementClass mc = new System.Management.ManagementClass("Win32_BIOS"))
                using (var instances = mc.GetInstances())
                foreach (System.Management.ManagementBaseObject mo in instances)
                {
                    biosSerialNumber = mo.Properties["SerialNumber"].Value.ToString();
                }
            }
            catch
            {
                biosSerialNumber = "unknown";
            }
            ErrorLog.ErrorInfo(string.Format("BIOS=" + biosSerialNumber));

            return biosSerialNumber;
        }

        /// <summary>
        /// 获取CPU序列号代码
        /// </summary>
        /// <returns>string</returns>
        public static string GetCpuID()
        {
            string cpuInfo = string.Empty;//cpu序列号 
            try
            {
                // As with the BIOS lookup, the loop keeps the last processor's ProcessorId, so on
                // a machine with several processors the last one reported is used.
                using (System.Management.ManagementClass mc = new System.Management.ManagementClass("Win32_Processor"))
                using (var instances = mc.GetInstances())
                foreach (System.Management.ManagementBaseObject mo in instances)
                {
                    //获取CPU序列号
                    cpuInfo = mo.Properties["ProcessorId"].Value.ToString();
                }
            }
            catch
            {
                cpuInfo = "unknown";
            }
            ErrorLog.ErrorInfo(string.Format("CpuID=" + cpuInfo));

            return cpuInfo;
        }


        private static string GetDiskDriveID()
        {
            string sharedisk = "";
            try
            {
                // Only the first disk drive reported is used because of the break below.
                using (var oMClass = new System.Management.ManagementClass("Win32_DiskDrive"))
                using (var instances = oMClass.GetInstances())
                foreach (var oM in instances)
                {
                    sharedisk = oM.Properties["SerialNumber"].Value.ToString();
                    break;
                }
            }
            catch
            {
                sharedisk = "unknown";
            }

            ErrorLog.ErrorInfo(string.Format("DiskDriveID=" + sharedisk));
            return sharedisk;
        }

        private static string GetMacAddress()
        {
            string macaddress = "";
            try
            {
                using (var oMClass = new System.Management.ManagementClass("Win32_NetworkAdapterConfiguration"))
                using (var instances = oMClass.GetInstances())
                foreach (var oM in instances)
                {
                    // Skips adapters without IP enabled, then checks only the first address in
                    // each adapter's IPAddress array.
                    if ((bool)oM["IPEnabled"])
                    {
                        var ip = oM["IPAddress"] as string[];
                        {
                            // The first enabled adapter whose first address contains "192.168." is
                            // chosen; if none matches, the result stays an empty string.
                            if (ip[0].Contains("192.168."))
                            {
                                macaddress = oM["MacAddress"].ToString();
                                // Separators are normalised, so "00:1A:2B:3C:4D:5E" becomes
                                // "00-1A-2B-3C-4D-5E".
                                macaddress = macaddress.Replace(':', '-');
                                break;
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any exception in the loop, such as a null IPAddress array, yields this fixed
                // placeholder instead of a partial value.
                macaddress = "unknow";
            }

            ErrorLog.ErrorInfo(string.Format("MacAddress=" + macaddress));
            return macaddress;
        }

        internal String PackageName
        {
            get
            {
                String packageName = "";
                try
                {
                    // Package.Current throws for a process without package identity, in which case
                    // the empty string is returned.
                    packageName = Windows.ApplicationModel.Package.Current.Id.Name;
                }
                catch (Exception)
                {
                }
                return packageName;
            }
        }
        internal String AppVersion
        {
            get
            {
                String retVer = string.Empty;
                try
                {
                    Windows.ApplicationModel.PackageVersion ver = Windows.ApplicationModel.Package.Current.Id.Version;
                    retVer = String.Format("{0}.{1}.{2}.{3}", ver.Major, ver.Minor, ver.Build, ver.Revision);
                }
                catch
                {
                }
                return retVer;
            }
        }

        internal String Region
        {
            get
            {
                String region = "";
                try
                {
                    region = Windows.System.UserProfile.GlobalizationPreferences.HomeGeographicRegion;
                }
                catch (Exception)
                {
                }
                return region;
            }
        }
        internal String DeviceName
        {
            get
            {
                String deviceName = "";
                try
                {
                    deviceName = easClientDeviceInfo.FriendlyName;
                }
                catch (Exception)
                {
                }
                return deviceName;
            }
        }
        internal async Task<String> GetPushUri()
        {
            String pushUri = "";
            try
            {
                // A channel is requested on every call, so each call may return a fresh channel
                // URI; any failure leaves the empty string.
                PushNotificationChannel pushNtfChannel = await PushNotificationChannelManager.CreatePushNotificationChannelForApplicationAsync();
                pushUri = pushNtfChannel.Uri;
            }
            catch (Exception)
            {
            }

            return pushUri;
        }

        internal String Sdkflag
        {
            get
            {
                return "3";
            }
        }

        internal String AshwId
        {
            get
            {
                String ashwid = "";
                try
                {
                    // Passes a null nonce; the token Id is then copied out of the WinRT buffer
                    // into a byte array.
                    HardwareToken hwToken = HardwareIdentification.GetPackageSpecificToken(null);
                    ErrorLog.ErrorDebug(hwToken.ToString());
                    IBuffer hwId = hwToken.Id;
                    ErrorLog.ErrorDebug(hwToken.Id.ToString());
                    using (DataReader dr = DataReader.FromBuffer(hwId))
                    {
                        byte[] aHwId = new Byte[hwId.Length];
                        dr.ReadBytes(aHwId);
                        // BitConverter.ToString gives uppercase hex pairs joined by hyphens, so
                        // bytes 0x0A and 0xFF become "0A-FF".
                        ashwid = BitConverter.ToString(aHwId);
                    }


                }
                catch (Exception)
                {
                }
                return ashwid;
            }
        }

        internal String Msappid
        {
            get
            {
                String msappid = "";
                try
                {

                    // Splits the store link URI on '/' and returns the first segment that starts
                    // with "9"; for "a/b/9xyz" the segments are "a", "b" and "9xyz", giving
                    // "9xyz", and with no such segment the empty string is returned.
                    String[] strs = Windows.ApplicationModel.Store.CurrentApp.LinkUri.ToString().Split('/');
                    foreach (String str in strs)
                    {
                        if (str.StartsWith("9"))
                        {
                            return str;
                        }
                    }
                }
                catch (Exception)
                {
                }
                return msappid;
            }
        }

        internal String PackageVersion
        {
            get
            {
                String packageVersion = "";
                try
                {
                    Windows.ApplicationModel.PackageVersion packageVer = Windows.ApplicationModel.Package.Current.Id.Version;
                    // Concatenates the four version parts with '.' characters, producing the same
                    // text as AppVersion.
                    packageVersion = packageVer.Major.ToString() + '.'
                        + packageVer.Minor.ToString() + '.'
                        + packageVer.Build.ToString() + '.'
                        + packageVer.Revision.ToString();
                }
                catch (Exception)
                {
                }

                return packageVersion;
            }
        }

        internal String AdvertisingId
        {
            get
            {
                String advertisingId = "";
                try
                {
                    advertisingId = Windows.System.UserProfile.AdvertisingManager.AdvertisingId;
                }
                catch (Exception)
                {
                }
                return advertisingId;
            }
        }

        /// <summary>
        /// Picks the campaign id from one of three sources: a SKU in the user's collection, the
        /// license's extended JSON, or the older CurrentApp API when StoreContext is not present on
        /// this system.
        /// </summary>
        internal async Task<String> GetCid()
        {
            String cid = "";
            try
            {
                // First let's check if Store APIs are supported
                if (ApiInformation.IsTypePresent("Windows.Services.Store.StoreContext"))
                {
                    // Get the context for the app
                    StoreContext context = StoreContext.GetDefault();

                    StoreProductResult result = await context.GetStoreProductForCurrentAppAsync();
                    StoreSku sku = null;
                    // Product is null when the store lookup found nothing, which leads to the
                    // license branch below.
                    if (result.Product != null)
                    {
                        // Uses only the first SKU the user owns; its CampaignId becomes the
                        // result.
                        sku = result.Product.Skus.FirstOrDefault(s => s.IsInUserCollection);
                    }

                    if (sku != null)
                    {
                        cid = sku.CollectionData.CampaignId;
                    }
                    else
                    {
                        StoreAppLicense appLicense = await context.GetAppLicenseAsync();
                        // Access the valid extended JSON data for active license
                        JsonObject jsonObj = JsonObject.Parse(appLicense.ExtendedJsonData);

                        // Without the key the result stays an empty string rather than throwing.
                        if (jsonObj.ContainsKey("customPolicyField1"))

                        {
                            cid = jsonObj["customPolicyField1"].GetString();
                        }
                        else
                        {
                            cid = String.Empty;
                        }
                    }
                }
                else
                {
                    // Fallback for systems lacking StoreContext, using the older store API's
                    // campaign id directly.
                    String storecid = await Windows.ApplicationModel.Store.CurrentApp.GetAppPurchaseCampaignIdAsync();
                    cid = storecid;
                }
            }
            catch (Exception)
            {
            }

            return cid;
        }

    }
}
