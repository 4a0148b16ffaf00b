/*
 * Gathers identifiers and facts about the device, the app package and the store install, each
 * exposed as a property or async method. Most of them return an empty string when their platform
 * call throws. The EasClientDeviceInformation field is created with the object and read by the
 * manufacturer, device ID and device name properties. DeviceId falls back to StrHelper.Md5Hash
 * over five WMI lookups, concatenated in a fixed order, only when the EAS ID cannot be read; each
 * lookup writes its value to the log through ErrorLog. The four publisher ID properties read the
 * same system ID and differ only in how they encode its bytes.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Store;
using Windows.Data.Json;
using Windows.Foundation.Metadata;
using Windows.Networking.PushNotifications;
using Windows.Security.Cryptography;
using Windows.Security.ExchangeActiveSyncProvisioning;
using Windows.Services.Store;
using Windows.Storage.Streams;
using Windows.System.Profile;
using Windows.System.UserProfile;

using System.Management;
using System.Net.NetworkInformation;
using System.Windows.Forms;


namespace DallaRex.Utils
{
    public class DeviceInfoTest
    {
        /// <summary>
        /// Built once per instance and shared by DeviceManuFacturer, DeviceId and DeviceName, so
        /// all three read the same EAS device information object.
        /// </summary>
        private EasClientDeviceInformation easClientDeviceInfo = new EasClientDeviceInformation();

        public string DeviceManuFacturer
        {
            get
            {
                string result = "";
                try
                {
                    result = easClientDeviceInfo.SystemManufacturer;
                }
                catch (Exception e) { }
                return result;
            }
        }

        public string DeviceId
        {
            get
            {
                string result = "";
                try
                {
                    // The EAS Id is a Guid whose default string form is 36 ASCII characters, which
                    // Base64 turns into 48 characters. The result is therefore never empty here,
                    // and the fallback below runs only when this line throws.
                    result = Convert.ToBase64String(Encoding.ASCII.GetBytes(easClientDeviceInfo.Id.ToString()));
                }
                catch (Exception e) { }

                // The five WMI values are concatenated in this order before hashing, so reordering
                // the calls or changing any of their failure texts changes the ID produced for the
                // same machine.
                if ("" == result)
                    result = StrHelper.Md5Hash(GetMotherBoardID() + getBiosSerial() + GetCpuID() + GetDiskDriveID() + GetMacAddress());

                return result;
            }
        }

        /// <summary>
        /// Reads SerialNumber from the first Win32_BaseBoard instance; the break keeps the first,
        /// while the BIOS and CPU lookups keep the last. A null property value or a WMI error lands
        /// in the catch and yields "unknown", and no instances at all leave the value empty. The
        /// value is logged in every case.
        /// </summary>
        private string GetMotherBoardID()
        {
            string boardId = "";
            try
            {
                var mc = new ManagementClass("Win32_BaseBoard");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    boardId = mo.Properties["SerialNumber"].Value.ToString();
                    break;
                }
            }
            catch
            {
                boardId = "unknown";
            }
            ErrorLog.ErrorInfo(string.Format("BoardID=" + boardId));
            return boardId;
        }

        /// <summary>
        /// This loop has no break, so when there are several Win32_BIOS instances the serial of the
        /// last one enumerated is returned.
        /// </summary>
        private string getBiosSerial()
        {
            string biosSerial = "";
            try
            {
                var mc = new ManagementClass("Win32_BIOS");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    biosSerial = mo.Properties["SerialNumber"].Value.ToString();
                }
            }
            catch
            {
                biosSerial = "unknown";
            }
            ErrorLog.ErrorInfo(string.Format("BIOS=" + biosSerial));
            return biosSerial;
        }

        /// <summary>
        /// 获取CPU的唯一标识。
        /// </summary>
        /// <returns></returns>
        private string GetCpuID()
        {
            // Loops over every Win32_Processor instance without stopping, so with several
            // processors the ProcessorId of the last one enumerated is kept.
            string cpuid = string.Empty;
            try
            {
                var mc = new ManagementClass("Win32_Processor");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    cpuid = mo.Properties["ProcessorId"].Value.ToString();
                }
            }
            catch
            {
                cpuid = "unknown";
            }
            ErrorLog.ErrorInfo(string.Format("CpuID=" + cpuid));
            return cpuid;
        }

        // 获取硬盘ID。
        private string GetDiskDriveID()
        {
            // Only the first Win32_DiskDrive instance is read, so which disk contributes depends
            // on the order in which WMI enumerates them.
            string diskDriveId = "";
            try
            {
                var mc = new ManagementClass("Win32_DiskDrive");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    diskDriveId = mo.Properties["SerialNumber"].Value.ToString();
                    break;
                }
            }
            catch
            {
                diskDriveId = "unknown";
            }
            ErrorLog.ErrorInfo(string.Format("DiskDriveID=" + diskDriveId));
            return diskDriveId;
        }

        #region 获取Mac地址
        /// <summary>
        /// 获取Mac地址
        /// </summary>
        /// <returns></returns>
        private string GetMacAddress()
        {
            // Stays empty unless an adapter passes both checks below; if none does, the loop ends
            // and the empty string is logged and returned.
            string macAddress = "";
            try
            {
                ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    // Only adapters with IP enabled are considered, and only the first address of
                    // each is tested.
                    if ((bool)mo["IPEnabled"])
                    {
                        // An enabled adapter whose IPAddress is null makes this index throw. That
                        // ends the whole search in the catch rather than skipping just that
                        // adapter.
                        string address = ((string[])mo["IPAddress"])[0];
                        if (address.Contains("192.168."))
                        {
                            macAddress = mo["MacAddress"].ToString();
                            // WMI separates the MAC with colons, so 00:1A:2B:3C:4D:5E becomes
                            // 00-1A-2B-3C-4D-5E.
                            macAddress = macAddress.Replace(':', '-');
                            break;
                        }
                    }
                }
            }
            catch
            {
                macAddress = "unknow";
            }
            ErrorLog.ErrorInfo(string.Format("MacAddress=" + macAddress));
            return macAddress;
        }
        #endregion

        public string PackageName
        {
            get
            {
                string result = "";
                try
                {
                    // Package.Current throws when the process has no package identity, and the
                    // catch turns that into an empty string.
                    result = Package.Current.Id.Name;
                }
                catch (Exception e) { }
                return result;
            }
        }

        public string AppVersion
        {
            get
            {
                string result = string.Empty;
                try
                {
                    var pVersion = Package.Current.Id.Version;
                    result = string.Format("{0}.{1}.{2}.{3}", pVersion.Major, pVersion.Minor, pVersion.Build, pVersion.Revision);
                }
                catch (Exception e) { }
                return result;
            }
        }

        public string Region
        {
            get
            {
                string result = "";
                try
                {
                    result = GlobalizationPreferences.HomeGeographicRegion;
                }
                catch (Exception e) { }
                return result;
            }

        }

        public string DeviceName
        {
            get
            {
                string result = "";
                try
                {
                    result = easClientDeviceInfo.FriendlyName;
                }
                catch (Exception e) { }
                return result;
            }
        }

        /// <summary>
        /// Nothing in this class assigns it; it holds whatever a caller sets.
        /// </summary>
        public string DeviceToken { get; set; }
        internal string Sdkflag => "3";

        public string AshwId
        {
            get
            {
                string result = "";
                try
                {
                    // The type check lets this run where HardwareIdentification is absent, leaving
                    // the result empty instead of throwing.
                    if (ApiInformation.IsTypePresent("Windows.System.Profile.HardwareIdentification"))
                    {
                        // A null nonce is passed, and the token's Id buffer is copied byte for
                        // byte and rendered as dash-separated hex pairs; bytes 0x0A and 0xFF
                        // become "0A-FF".
                        var buffer = HardwareIdentification.GetPackageSpecificToken(null).Id;
                        using (var dataReader = DataReader.FromBuffer(buffer))
                        {
                            var bytes = new byte[buffer.Length];
                            dataReader.ReadBytes(bytes);
                            result = BitConverter.ToString(bytes);
                        }
                    }
                }
                catch (Exception e) { }
                return result;
            }
        }

        public string PublisherId
        {
            get
            {
                string result = "";
                try
                {
                    var systemIdentificationInfo = SystemIdentification.GetSystemIdForPublisher();
                    var buffer = systemIdentificationInfo.Id;
                    // Base64 of the raw system ID bytes; the three bytes 0x01 0x02 0x03 give
                    // "AQID".
                    result = CryptographicBuffer.EncodeToBase64String(systemIdentificationInfo.Id);
                }
                catch (Exception e) { }
                return result;
            }
        }

        public string PublisherId2
        {
            get
            {
                string result = "";
                try
                {
                    // Reads the same system ID as PublisherId and writes each byte as a decimal
                    // number.
                    IBuffer buffer = SystemIdentification.GetSystemIdForPublisher().Id;
                    using (var dataReader = DataReader.FromBuffer(buffer))
                    {
                        byte[] bytes = new byte[buffer.Length];
                        dataReader.ReadBytes(bytes);
                        StringBuilder sb = new StringBuilder();
                        foreach (byte item in bytes)
                        {
                            string str = item.ToString();
                            // The padding makes every byte exactly three characters: 7 becomes
                            // "007", 42 becomes "042" and 200 stays "200". The result is therefore
                            // three times the byte count long, and the bytes can be split back
                            // out.
                            if (1 == str.Length)
                            {
                                sb.Append("00" + str);
                            }
                            else if (2 == str.Length)
                            {
                                sb.Append("0" + str);
                            }
                            else
                            {
                                sb.Append(str);
                            }
                        }
                        result = sb.ToString();
                    }
                }
                catch (Exception e) { }
                return result;
            }
        }

        public string PublisherId3
        {
            get
            {
                string result = "";
                try
                {
                    IBuffer buffer = SystemIdentification.GetSystemIdForPublisher().Id;
                    using (var dataReader = DataReader.FromBuffer(buffer))
                    {
                        byte[] bytes = new byte[buffer.Length];
                        dataReader.ReadBytes(bytes);
                        // Same bytes as PublisherId, rendered as uppercase hex pairs joined by
                        // dashes.
                        result = BitConverter.ToString(bytes);
                    }
                }
                catch (Exception e) { }
                return result;
            }
        }

        public string PublisherId4
        {
            get
            {
                string result = "";
                try
                {
                    IBuffer buffer = SystemIdentification.GetSystemIdForPublisher().Id;
                    using (var dataReader = DataReader.FromBuffer(buffer))
                    {
                        byte[] bytes = new byte[buffer.Length];
                        dataReader.ReadBytes(bytes);
                        using (var sha256 = System.Security.Cryptography.SHA256.Create())
                        {
                            // Hashes the system ID rather than exposing it. SHA-256 yields 32
                            // bytes, so the string is 95 characters: 32 hex pairs and 31 dashes.
                            result = BitConverter.ToString(sha256.ComputeHash(bytes));
                        }
                    }
                }
                catch (Exception e) { }
                return result;
            }
        }

        public string Msappid
        {
            get
            {
                string result = "";
                try
                {
                    // Splits the store link on '/' and returns the first segment that begins with
                    // "9", so a path ending in /apps/9ABC yields "9ABC". With no such segment the
                    // empty result is returned.
                    var iniArr = CurrentApp.LinkUri.ToString().Split('/');
                    foreach (var s in iniArr)
                    {
                        if (s.StartsWith("9"))
                        {
                            return s;
                        }
                    }
                }
                catch (Exception e) { }
                return result;
            }
        }

        public string PackageVersion
        {
            get
            {
                string result = "";
                try
                {
                    var pVersion = Package.Current.Id.Version;
                    result = pVersion.Major.ToString() + "."
                        + pVersion.Minor.ToString() + "."
                        + pVersion.Build.ToString() + "."
                        + pVersion.Revision.ToString();
                }
                catch (Exception e) { }
                return result;
            }
        }

        public string AdvertisingId
        {
            get
            {
                string result = "";
                try
                {
                    result = AdvertisingManager.AdvertisingId;
                }
                catch (Exception e) { }
                return result;
            }
        }

        public async Task<string> GetPushUri()
        {
            var result = "";
            try
            {
                PushNotificationChannel channel = await PushNotificationChannelManager.CreatePushNotificationChannelForApplicationAsync();
                result = channel.Uri;
            }
            catch (Exception e) { }
            return result;
        }

        public async Task<string> GetCid()
        {
            var campaignIdResult = "";
            try
            {
                // Uses StoreContext when that type exists; otherwise it falls back to CurrentApp
                // below.
                if (ApiInformation.IsTypePresent("Windows.Services.Store.StoreContext"))
                {
                    var storeContext = StoreContext.GetDefault();
                    var productResult = await storeContext.GetStoreProductForCurrentAppAsync();
                    if (null != productResult.Product)
                    {
                        // A campaign ID on the first SKU the user owns takes precedence and is
                        // returned at once, bypassing campaignIdResult.
                        var sku = productResult.Product.Skus.FirstOrDefault(s => s.IsInUserCollection);
                        if (null != sku)
                            return sku.CollectionData.CampaignId;
                    }
                    // Without an owned SKU, the license's extended JSON is parsed and its
                    // customPolicyField1 value is returned. A missing field returns empty, and
                    // JSON that fails to parse throws into the catch.
                    var licenseResult = await storeContext.GetAppLicenseAsync();
                    var customPolicyParameter = JsonObject.Parse(licenseResult.ExtendedJsonData);
                    if (customPolicyParameter.ContainsKey("customPolicyField1"))
                    {
                        return customPolicyParameter["customPolicyField1"].GetString();
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    // Legacy store API path for systems without StoreContext.
                    campaignIdResult = await CurrentApp.GetAppPurchaseCampaignIdAsync();
                }
            }
            catch (Exception e) { }
            return campaignIdResult;
        }
    }
}
