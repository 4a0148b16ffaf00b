/*
 * Tests of SDK parts that run without the UI. They check that device info survives a JSON round
 * trip, and that the saved account is stored encrypted in *.oauth files and read back without the
 * files being rewritten. They also check the MD5 sign on the store report URL, which they
 * recompute with their own Md5 helper.
 */
using JalviTo.Module.Assi.Other;
using JalviTo.Server;
using DallaRex.Utils;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace DallaRex.Tests
{
    public class SdkCoreTests
    {
        [Fact]
        public void DeviceInfoStructRoundTripsThroughJson()
        {
            DeviceInfoStruct info = new DeviceInfoSDK().getDeviceInfoStruct();
            Assert.False(string.IsNullOrEmpty(info.DeviceId));

            DeviceInfoStruct back = new DeviceInfoStruct();
            back.FromJson(info.ToJson());

            Assert.Equal(info.DeviceId, back.DeviceId);
            Assert.Equal(info.Language, back.Language);
            Assert.Equal(info.ViewWidth, back.ViewWidth);
            Assert.Equal(info.Packageversion, back.Packageversion);
            // The test pins Sdkflag to "2" both before and after the round trip.
            Assert.Equal("2", info.Sdkflag);
            Assert.Equal("2", back.Sdkflag);
        }

        [Fact]
        public void AccountIsSavedEncryptedAndReadBack()
        {
            UserInfo.Instance.ReadXml();
            UserInfo.Instance.Account = "saved-player";
            UserInfo.Instance.Password = "secret-pass";
            UserInfo.Instance.SaveXml();

            // The test looks for the saved files in every folder under the directory the
            // systemdrive variable names. No file may contain the account in plain text.
            string[] files = Directory.GetFiles(Environment.GetEnvironmentVariable("systemdrive"), "*.oauth", SearchOption.AllDirectories);
            Assert.NotEmpty(files);
            Assert.DoesNotContain(files, f => File.ReadAllText(f).Contains("saved-player"));

            // Clearing both fields means the values asserted below can only come from the file
            // read.
            UserInfo.Instance.Account = null;
            UserInfo.Instance.Password = null;
            // A copy of the bytes is taken before the read, so the comparison below can tell
            // whether ReadXml wrote the files.
            byte[][] saved = files.Select(File.ReadAllBytes).ToArray();
            UserInfo.Instance.ReadXml();
            Assert.Equal("saved-player", UserInfo.Instance.Account);
            Assert.Equal("secret-pass", UserInfo.Instance.Password);
            // Read in memory: the file is never written back, plain or again encrypted.
            Assert.Equal(saved, files.Select(File.ReadAllBytes).ToArray());
        }

        [Fact]
        public void StoreReportUrlIsSignedWithMd5()
        {
            MicrosoftPurchaseOrderInfo order = new MicrosoftPurchaseOrderInfo
            {
                notifyUrl = "http://127.0.0.1/notify", orderKey = "o1", transactionid = "t1", amount = "6.00",
                description = "gems", currencyCode = "CNY", status = "Succeeded", secretKey = "k"
            };

            string url = order.createUrl();

            // The expected sign is the MD5 of "microsoft", amount, currency, transaction id and
            // status joined with "|", followed by the MD5 hex of the secret key. With this order
            // that is "microsoft|6.00|CNY|t1|Succeeded|" plus the hash of "k".
            string expected = Md5("microsoft|6.00|CNY|t1|Succeeded|" + Md5("k"));
            Assert.EndsWith("&sign=" + expected, url);
            Assert.Contains("orderkey=o1&transactionid=t1", url);
        }

        private static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                // Each of the 16 hash bytes becomes two lower-case hex digits, giving 32
                // characters. The URL compare is exact, so the case has to match.
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }
    }
}
