/*
 * Sends GET requests with an appkey header and turns the reply text into an XML element or
 * JSON-derived data. GetAsync and GetLanguageAsync both fetch through GetRequest and look for an
 * error marker in the reply. On the re-setup case they call ApplicationManager.SetupAsync, wait
 * 500 ms and request once more. GetAsync returns null after showing any other error code, and
 * otherwise parses the text as XML, using parseError to build the exception message when parsing
 * fails.
 */
using DallaRex.Tools.Http;
using DallaRex.Utils;
using DallaRex.Xml;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;

namespace DallaRex.Tools
{
    class HttpXmlRequest
    {
        /// <summary>
        /// Written only by GetLanguageAsync; GetAsync declares a local of the same name that hides
        /// this field.
        /// </summary>
        public static string response = "";
        /// <summary>
        /// 获取请求并返回XmlElement对象
        /// </summary>
        public static async Task<XmlElement> GetAsync(HttpRequestData httpRequestData)
        {
            // A failed request throws from GetRequest with its own error.
            string response = await GetRequest(httpRequestData);
         
            XmlDocument doc = new XmlDocument();
            /* 获取错误信息提示 */
            String ErrorStart = "<li class='mgerrorcode'>";
            int ErrorPos = response.IndexOf(ErrorStart);
            if (ErrorPos != -1)
            {
                int ErrorEndPos = response.IndexOf("</li>", ErrorPos);
                if (ErrorEndPos != -1 && ErrorEndPos > ErrorPos)
                {
                    // The code is the text between the end of the marker and the next closing li
                    // tag: with the marker at 0 and "</li>" at 27, the 24-character marker leaves
                    // length 27-0-24 = 3, e.g. "300".
                    string error = response.Substring((ErrorPos + ErrorStart.Length), (ErrorEndPos - ErrorPos - ErrorStart.Length));
                    // After re-setup the request is retried once, and the retried reply is not
                    // checked for the marker again before LoadXml.
                    if (error.Equals("300"))
                    {
                        //Application Key does not match an existing record in the database.
                        await ApplicationManager.SetupAsync(ApplicationManager.AppKey);
                        await Task.Delay(500);
                        response = await GetRequest(httpRequestData);
                    }
                    else
                    {
                        MessageBox.Show(error);
                        ErrorLog.ErrorInfo("Http请求错误=" + error + "\n");
                        return null;
                    }
                }
            }
            try
            {
                // LoadXml throws on text that is not well-formed XML, such as an HTML error page,
                // which sends control to the catch below.
                doc.LoadXml(response);
                if (response.Contains("AdUnit"))
                {
                    ErrorLog.ErrorInfo("广告单元信息=\n" + response);
                }
            }
            catch (Exception ex)
            {
                string errorMsg = parseError(response);
                // parseError returns an empty string when neither marker is present, so the
                // parser's own message is used instead.
                if (errorMsg.Equals(""))
                {
                    errorMsg = ex.Message;
                }
                ErrorLog.ErrorInfo("ErrorMessage=" + errorMsg);
                throw new Exception(errorMsg);
            }
            return doc.DocumentElement;
        }

        /// <summary>
        /// Returns the raw reply with no error-marker check or parsing.
        /// </summary>
        public static async Task<string> GetResponseAsync(HttpRequestData httpRequestData)
        {
            return await GetRequest(httpRequestData);
        }

        private static async Task<string> GetRequest(HttpRequestData httpRequestData)
        {
            try
            {
                // A process-wide setting, assigned again before every request.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                // A new client is created for each call and disposed when the using block ends.
                using (HttpClient httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Add("appkey", ApplicationManager.AppKey);
                    var uri = httpRequestData.CreateUri();
                    // Verify URLs are logged at debug level, all others at info level.
                    if (uri.ToString().Contains("/pay/microsoft/verify/"))
                    {
                        ErrorLog.ErrorDebug(uri.ToString());
                    }
                    else
                    {
                        ErrorLog.ErrorInfo(uri.ToString());
                    }
                    var response = await httpClient.GetAsync(uri);
                    // A non-success status throws here, so only 2xx replies reach
                    // ReadAsStringAsync.
                    response.EnsureSuccessStatusCode();
                    return await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                // A network failure or a non-success status reaches the caller as itself.
                ErrorLog.ErrorInfo(ex, "HttpRequest");
                throw;
            }
        }

        public static async Task<string> GetLanguageAsync(HttpRequestData httpRequestData)
        {
            response = await GetRequest(httpRequestData);
            /* 获取错误信息提示 */
            if (response.Contains("MG - Error"))
            {
                //Application Key does not match an existing record in the database.
                await ApplicationManager.SetupAsync(ApplicationManager.AppKey);
                await Task.Delay(500);
                // Retried once only; a second error reply flows on to deserialization.
                response = await GetRequest(httpRequestData);
            }
            // ThirdCount is set from the Data count of the deserialized reply, so any reply that
            // is not this JSON shape throws here instead of returning.
            ApplicationManager.ThirdCount = JsonConvert.DeserializeObject<Language>(response).Data.Count;        
            return response;
        }

        private static string parseError(string response)
        {
            try
            {
                string errorcode = "";
                string errorcodeStart = "class='mgerrorcode'>";
                string errormsg = "";
                string errormsgStart = "class='mgerrordetail'>";
                string errorEnd = "</li>";
                int errorStart = 0;
                int errorEndPos = 0;
                if (response.IndexOf(errorcodeStart) != -1)
                {
                    errorStart = response.IndexOf(errorcodeStart) + errorcodeStart.Length;
                    errorEndPos = response.IndexOf(errorEnd, errorStart);
                    // Requires at least one character between marker and end tag, so an empty
                    // value leaves the code as "".
                    if (errorEndPos > errorStart)
                    {
                        errorcode = response.Substring(errorStart, errorEndPos - errorStart);
                    }
                }
                // The detail is searched independently of the code, reusing the same position
                // variables.
                if (response.IndexOf(errormsgStart) != -1)
                {
                    errorStart = response.IndexOf(errormsgStart) + errormsgStart.Length;
                    errorEndPos = response.IndexOf(errorEnd, errorStart);
                    if (errorEndPos > errorStart)
                    {
                        errormsg = response.Substring(errorStart, errorEndPos - errorStart);
                    }
                }

                if (!errorcode.Equals("") || !errormsg.Equals(""))
                {
                    // With only a code found the result is "ErrorCode=300\r\nErrorDetail=".
                    return "ErrorCode=" + errorcode + "\r\nErrorDetail=" + errormsg;
                }
                else
                {
                    return "";
                }
            }
            catch
            {
                // Any exception during extraction yields "", which the caller treats as no parsed
                // message.
                return "";
            }
        }
    }
}
