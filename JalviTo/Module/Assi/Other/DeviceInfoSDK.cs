/*
 * Gathers device, operating-system, locale and store data for an SDK and packs it into a flat
 * string record. Some values are fixed, some come from .NET globalization, and the rest come from
 * Windows Runtime APIs whose failures are caught, leaving an empty string. getDeviceInfoStruct
 * reads every property of DeviceInfoSDK into a DeviceInfoStruct. It waits synchronously for the
 * asynchronous campaign-id lookup. DeviceInfoStruct turns itself into a one-level JSON object with
 * ToJson and reads one back with FromJson, matching keys to its own property names.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Store;
using Windows.Data.Json;
using Windows.Foundation.Metadata;
using Windows.Security.ExchangeActiveSyncProvisioning;
using Windows.Services.Store;
using Windows.Storage.Streams;
using Windows.System.Profile;

namespace JalviTo.Module.Assi.Other
{
    /// <summary>
    /// Every field is a string, so ToJson writes each value in quotes and FromJson can assign each
    /// parsed text directly.
    /// </summary>
    public struct DeviceInfoStruct
    {
        private string viewWidth;
        private string viewHeight;
        private string deviceId;
        private string sDKVersion;
        private string oSName;
        private string oSVersion;
        private string appPlatformVersion;
        private string region;
        private string language;
        private string scaleFactor;
        private string packageName;
        private string advertisingId;
        private string sdkflag;
        private string cid;
        private string msappid;
        private string ashwid;
        private string packageversion;

        public string ViewWidth { get => viewWidth; set => viewWidth = value; }
        public string ViewHeight { get => viewHeight; set => viewHeight = value; }
        public string DeviceId { get => deviceId; set => deviceId = value; }
        public string SDKVersion { get => sDKVersion; set => sDKVersion = value; }
        public string OSName { get => oSName; set => oSName = value; }
        public string OSVersion { get => oSVersion; set => oSVersion = value; }
        public string AppPlatformVersion { get => appPlatformVersion; set => appPlatformVersion = value; }
        public string Region { get => region; set => region = value; }
        public string Language { get => language; set => language = value; }
        public string ScaleFactor { get => scaleFactor; set => scaleFactor = value; }
        public string PackageName { get => packageName; set => packageName = value; }
        public string AdvertisingId { get => advertisingId; set => advertisingId = value; }
        public string Sdkflag { get => sdkflag; set => sdkflag = value; }
        public string Cid { get => cid; set => cid = value; }
        public string Msappid { get => msappid; set => msappid = value; }
        public string Ashwid { get => ashwid; set => ashwid = value; }
        public string Packageversion { get => packageversion; set => packageversion = value; }

        /// <summary>
        /// Builds the JSON by hand in a fixed key order, with a comma after every pair but the
        /// last. A null property concatenates as nothing, giving an empty quoted value. For
        /// example, ViewWidth "800" becomes "ViewWidth":"800", and the output starts with { and
        /// ends with }.
        /// </summary>
        public string ToJson()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("{");

            sb.Append("" + "\"" + "ViewWidth" + "\":\"" + ViewWidth + "\",");
            sb.Append("" + "\"" + "ViewHeight" + "\":\"" + ViewHeight + "\",");
            sb.Append("" + "\"" + "DeviceId" + "\":\"" + DeviceId + "\",");
            sb.Append("" + "\"" + "SDKVersion" + "\":\"" + SDKVersion + "\",");
            sb.Append("" + "\"" + "OSName" + "\":\"" + OSName + "\",");
            sb.Append("" + "\"" + "OSVersion" + "\":\"" + OSVersion + "\",");
            sb.Append("" + "\"" + "AppPlatformVersion" + "\":\"" + AppPlatformVersion + "\",");
            sb.Append("" + "\"" + "Region" + "\":\"" + Region + "\",");
            sb.Append("" + "\"" + "Language" + "\":\"" + Language + "\",");
            sb.Append("" + "\"" + "ScaleFactor" + "\":\"" + ScaleFactor + "\",");
            sb.Append("" + "\"" + "PackageName" + "\":\"" + PackageName + "\",");
            sb.Append("" + "\"" + "AdvertisingId" + "\":\"" + AdvertisingId + "\",");
            sb.Append("" + "\"" + "Sdkflag" + "\":\"" + Sdkflag + "\",");

            sb.Append("" + "\"" + "Cid" + "\":\"" + Cid + "\",");
            sb.Append("" + "\"" + "Msappid" + "\":\"" + Msappid + "\",");
            sb.Append("" + "\"" + "Ashwid" + "\":\"" + Ashwid + "\",");
            sb.Append("" + "\"" + "Packageversion" + "\":\"" + Packageversion + "\"");

            sb.Append("}");
             
            return sb.ToString();
           
        }
        /// <summary>
        /// Drops the first and last characters (the braces), splits pairs on commas and then each
        /// pair on colons, and strips surrounding quotes from the key and the value. So
        /// {"Region":"US"} sets Region to "US". Keys must match property names exactly, because
        /// GetProperty returns null for an unknown name and SetValue then throws. Values must hold
        /// no comma or colon, since the text is split on those characters.
        /// </summary>
        public void FromJson(string json)
        {
            Type myType =this.GetType();
            object boxed = this;
            string[] pairs = json.Substring(1, json.Length-2).Split(',');
            int count = pairs.Length;
            for(int i=0;i< count; i++)
            {
                string[] pair = pairs[i].Split(':');
                myType.GetProperty(pair[0].Trim('"')).SetValue(boxed, pair[1].Trim('"'), null);
            }
            // Reflection's SetValue works on the single boxed copy. Unboxing it back into this is
            // what makes the assignments reach the struct itself.
            this = (DeviceInfoStruct)boxed;
        }
        
    }

    public class DeviceInfoSDK
    {
        internal string OSName
        {
            get
            {
                return "win32";
            }
        }

        internal string OSVersion
        {
            get
            {
                return "win32";
            }
        }

        internal string SDKVersion
        {
            get
            {
                return "1.0.0.0";
            }
        }

        /// <summary>
        /// Fixed values. getDeviceInfoStruct turns each one into text with ToString, so 800d
        /// becomes "800".
        /// </summary>
        internal double ViewWidth
        {
            get
            {
                return 800d;
            }
        }

        internal double ViewHeight
        {
            get
            {
                return 800d;
            }
        }

        internal string AppPlatformVersion
        {
            get
            {
                return "10.0";
            }
        }

        internal string Language
        {
            get
            {
                // Uses the culture the operating system was installed with, not the current user's
                // culture. The name takes a form such as "en-US".
                return System.Globalization.CultureInfo.InstalledUICulture.Name;
            }
        }

        internal string ScaleFactor
        {
            get
            {
                return "1.0";
            }
        }

        internal string DeviceManufacturer
        {
            get;
            private set;
        }

        /// <summary>
        /// Encodes the EAS client device Id (a Guid) as ASCII text and then as Base64. A
        /// 36-character Guid string becomes 48 Base64 characters. If the lookup throws, the fixed
        /// "testDeviceId" is returned instead.
        /// </summary>
        internal string DeviceId
        {
            get
            {
                string safeDeviceId = "";
                if (safeDeviceId == "")
                {
                    try
                    {
                        EasClientDeviceInformation deviceInformation = new EasClientDeviceInformation();
                        safeDeviceId = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(deviceInformation.Id.ToString()));
                    }
                    catch (Exception e)
                    {
                        Log_WriteLine("Can not get device identity2." + e.Message);
                    }
                }
                if (safeDeviceId == "")
                {
                    safeDeviceId = "testDeviceId";
                }
                return safeDeviceId;
            }
        }

        private void Log_WriteLine(string message)
        {
        }

        internal string AdvertisingId
        {
            get
            {
                string advertisingId = "";
                try
                {
                    advertisingId = Windows.System.UserProfile.AdvertisingManager.AdvertisingId;
                }
                catch (Exception e)
                {
                    Log_WriteLine("Can not get  AdvertisingId." + e.Message);
                }
                return advertisingId;
            }
        }
    
         internal string AppId
        {
            get
            {
                string appId = "";
                try
                {
                    appId = Windows.ApplicationModel.Store.CurrentApp.AppId.ToString();
                }
                catch(Exception e)
                 {
                    Log_WriteLine("Can not get  AppId." + e.Message);
                 }
                return appId;
            }
        }

        /// <summary>
        /// When StoreContext exists, it takes the campaign id from the first SKU in the user's
        /// collection. With no such SKU, it takes the customPolicyField1 value from the license's
        /// extended JSON, or an empty string. Without StoreContext, it asks the older CurrentApp
        /// API. Any exception leaves the id empty.
        /// </summary>
        internal async Task<string> GetCid()
            {
                string cid = "";
                try
                {
                    if (ApiInformation.IsTypePresent("Windows.Services.Store.StoreContext"))
                    {
                        Windows.Services.Store.StoreContext storeContext = Windows.Services.Store.StoreContext.GetDefault();
                        var product = await storeContext.GetStoreProductForCurrentAppAsync();
                        Windows.Services.Store.StoreSku sku = null;
                        if (product.Product != null)
                        {
                            sku = product.Product.Skus.FirstOrDefault(s => s.IsInUserCollection);
                        }

                        if (sku != null)
                        {
                            cid = sku.CollectionData.CampaignId;
                        }
                        else
                        {
                            Windows.Services.Store.StoreAppLicense license = await storeContext.GetAppLicenseAsync();
                            // ExtendedJsonData is parsed as a JSON object, so text that is not
                            // valid JSON throws here and is caught below.
                            Windows.Data.Json.JsonObject json = Windows.Data.Json.JsonObject.Parse(license.ExtendedJsonData);
                            if (json.ContainsKey("customPolicyField1"))
                            {
                                cid = json["customPolicyField1"].GetString();
                            }
                            else
                            {
                                cid = String.Empty;
                            }
                        }
                    }
                    else
                    {
                        // Fallback for systems without the Windows.Services.Store types.
                        cid = await Windows.ApplicationModel.Store.CurrentApp.GetAppPurchaseCampaignIdAsync();
                    }
                }
                catch (Exception e)
                {
                    Log_WriteLine("Can not get  cid." + e.Message);
                }
                return cid;
        }


        /// <summary>
        /// Any exception, for example when the process has no package identity, leaves an empty
        /// name.
        /// </summary>
        internal string PackageName
        {
            get
            {
                string safeName = "";
                try
                {
                   safeName = Windows.ApplicationModel.Package.Current.Id.Name;
                }
                catch (Exception e)
                {
                    Log_WriteLine("Can not get  PackageName." + e.Message);
                }
                return safeName;
            }
        }

        internal string Ashwid
        {
            get
            {
                string ashwid = "";
                try
                {
                    // A null nonce is passed to the token request. The token's Id buffer is copied
                    // out in full through a DataReader.
                    IBuffer buffer = HardwareIdentification.GetPackageSpecificToken(null).Id;

                    using (var dataReader = DataReader.FromBuffer(buffer))
                    {
                        byte[] bytes = new byte[buffer.Length];
                        dataReader.ReadBytes(bytes);
                        // Formats the bytes as hyphen-separated hex pairs, so the bytes 0x0A, 0xFF
                        // become "0A-FF".
                        ashwid = BitConverter.ToString(bytes);
                    }
                }
                catch (Exception e)
                {
                    Log_WriteLine("Can not get  ashwid." + e.Message + ":" + e.StackTrace);
                }
                return ashwid;
            }
        }

        internal string Packageversion
        {
            get
            {
                string safeVersion = "";
                try
                {
                    PackageVersion packageVersion = Windows.ApplicationModel.Package.Current.Id.Version;
                    // Joins the four parts with dots, for example 1.2.3.0. Any failure returns an
                    // empty string with no log entry.
                    safeVersion = packageVersion.Major + "." + packageVersion.Minor + "." + packageVersion.Build + "." + packageVersion.Revision;
                }
                catch (Exception)
                {
                }
                return safeVersion;
            }
        }

        internal string Region
        {
            get
            {
                // Two-letter region name for the current thread's culture, such as "US".
                return System.Globalization.RegionInfo.CurrentRegion.Name;
            }
        }

        public static string Sdkflag
        {
            get
            {
                return "2";
            }
        }

        /// <summary>
        /// Each property is read once here, and the numbers are turned into text. GetCid is awaited
        /// synchronously through GetAwaiter().GetResult(), so this call blocks until the store
        /// lookup finishes or fails.
        /// </summary>
        public  DeviceInfoStruct getDeviceInfoStruct()
        {
            DeviceInfoStruct deviceInfoStruct = new DeviceInfoStruct();
            deviceInfoStruct.ViewWidth = ViewWidth.ToString();
            deviceInfoStruct.ViewHeight = ViewHeight.ToString();
            deviceInfoStruct.DeviceId = DeviceId;
            deviceInfoStruct.SDKVersion = SDKVersion;
            deviceInfoStruct.OSName = OSName;
            deviceInfoStruct.OSVersion = OSVersion;
            deviceInfoStruct.AppPlatformVersion = AppPlatformVersion;
            deviceInfoStruct.Region = Region;
            deviceInfoStruct.Language = Language;
            deviceInfoStruct.ScaleFactor = ScaleFactor;
            deviceInfoStruct.PackageName = PackageName;
            string advertisingId = AdvertisingId;
            deviceInfoStruct.AdvertisingId = AdvertisingId;
            deviceInfoStruct.Sdkflag = Sdkflag;
            deviceInfoStruct.Cid = GetCid().GetAwaiter().GetResult();
            deviceInfoStruct.Msappid = AppId;
            deviceInfoStruct.Ashwid = Ashwid;
            deviceInfoStruct.Packageversion = Packageversion;
            return deviceInfoStruct;
    }

    }
}
