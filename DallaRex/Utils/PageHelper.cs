/*
 * Fetches a page with a GET request and returns its body decoded as UTF-8, or an empty string when
 * any step throws. Before each request it installs a process-wide certificate callback that
 * rejects every error except chain errors, and for chain errors rebuilds the chain with online
 * revocation checks.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Text;

namespace DallaRex.Utils
{
    public class PageHelper
    {
        /// <summary>
        /// 获取一个页面内容
        /// </summary>
        /// <param name="requestUrl">页面URL地址</param>
        public static string GetPage(string requestUrl)
        {
            // ServicePointManager is global, so this callback then applies to every HTTPS request
            // the process makes, not only this one.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(MyRemoteCertificateValidationCallback);//验证服务器证书回调自动验证
            try
            {
                // 创建并初始化HttpWebRequest的一个新实例
                HttpWebRequest request = WebRequest.Create(requestUrl) as HttpWebRequest;
                // A fresh cookie container per call means no cookies carry over from one call to
                // the next.
                CookieContainer container = new CookieContainer();
                request.CookieContainer = container;
                request.Method = "GET";
                request.UserAgent = "MSIE";
                request.ContentType = "application/x-www-form-urlencoded";
                using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
                using (StreamReader myStreamReader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8))
                {
                    string retString = myStreamReader.ReadToEnd();
                    return retString;
                }
            }
            catch (Exception)
            {
                return  "";
            }
        }
        public static bool MyRemoteCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            bool isOk = true;
            // If there are errors in the certificate chain, look at each error to determine the cause.
            if (sslPolicyErrors != SslPolicyErrors.None)
            {
                // Any flag besides RemoteCertificateChainErrors, such as a name mismatch or a
                // missing certificate, rejects the certificate at once.
                if ((sslPolicyErrors & ~SslPolicyErrors.RemoteCertificateChainErrors) != 0)
                    return false;
                for (int i = 0; i < chain.ChainStatus.Length; i++)
                {
                    // Statuses that only say revocation could not be checked are skipped; any
                    // other status triggers a rebuild of the whole chain with online revocation
                    // checks and a one-minute download timeout, and one failed build rejects the
                    // certificate.
                    if (chain.ChainStatus[i].Status != X509ChainStatusFlags.RevocationStatusUnknown)
                    {
                        chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
                        chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                        chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 1, 0);
                        chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
                        bool chainIsValid = chain.Build((X509Certificate2)certificate);
                        if (!chainIsValid)
                        {
                            isOk = false;
                            break;
                        }
                    }
                }
            }
            return isOk;
        }
    }
}
