/*
 * Turns XmlElement replies from the server into the model objects of this namespace. For
 * initialization it instead writes the values straight into ApplicationManager's static state.
 * Many parsers read nodes with SelectSingleNode and attributes with GetNamedItem, so a missing
 * node makes .InnerText throw, and the surrounding catch turns that into a failure or partial
 * result. Sign-in style replies are judged first by the root element's name, where a root named
 * Error means failure. ParseAdvertPlace calls ParseAdvert for each child node, and ParseAdvertTask
 * checks local package folders and reports the installed app keys through AdvertService.
 */
using DallaRex.Service;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace DallaRex.Xml
{
    /// <summary>
    /// Every method is static and takes the reply's root node. ParseInitialize is the one that
    /// writes shared state, into ApplicationManager.
    /// </summary>
    class XmlParse
    {
        /// <summary>
        /// Settings are assigned to ApplicationManager one at a time as they are read. If a node is
        /// missing or a number fails to parse part-way through, the settings before it stay stored
        /// while IsComplete becomes 0.
        /// </summary>
        internal static ConfirmResult ParseInitialize(XmlElement root)
        {
            ConfirmResult result = new ConfirmResult();
            try
            {
                // The token is taken from the Id attribute of the Token element, not from its
                // text.
                ApplicationManager.Token = root.SelectSingleNode("Token").Attributes.GetNamedItem("Id").InnerText;
                ApplicationManager.Debug = root.SelectSingleNode("Debug").InnerText;
                ApplicationManager.Flag = root.SelectSingleNode("Flag").InnerText;
                // Stores the raw ChildNodes list of ThirdLoginList, not parsed objects.
                ApplicationManager.xmlThird = root.SelectSingleNode("ThirdLoginList").ChildNodes;
                // int.Parse throws on empty or non-numeric text, which sends control to the catch.
                ApplicationManager.PlayerLevel = int.Parse(root.SelectSingleNode("PlayerLevel").InnerText);
                // Paths such as Config/Community/Open are XPath relative to the root, so the
                // elements must be nested exactly as written.
                ApplicationManager.Bubble = int.Parse(root.SelectSingleNode("Config/Community/Open").InnerText);
                ApplicationManager.AntiAddition = int.Parse(root.SelectSingleNode("Config/AntiAddiction/Open").InnerText);
                ApplicationManager.AntiAdditionCloseGame = int.Parse(root.SelectSingleNode("Config/AntiAddiction/CloseGame").InnerText);
                // The store address comes from the Url attribute of the Payment element.
                ApplicationManager.StoreUri = root.SelectSingleNode("Payment").Attributes.GetNamedItem("Url").InnerText;

                // Reached only when every setting above was read and parsed without an exception.
                result.IsComplete = 1;
            }
            catch
            {
                result.IsComplete = 0;
            }
            return result;
        }
        internal static MicrosoftPay ParseMicrosoftPay(XmlElement root)
        {
            // GoodsKey, Comment, TransactionId, CallbackId and nofityFlag are not read here and
            // keep their defaults.
            MicrosoftPay result = new MicrosoftPay();
            try
            {
                // IsComplete starts at 0 and is raised only when every element below exists and
                // xmlResult reads success. The catch is empty, so a missing element stops parsing
                // there and the partly filled object is still returned.
                result.IsComplete = 0;
                result.Result = root.SelectSingleNode("xmlResult").InnerText;
                result.ErrorMsg = root.SelectSingleNode("xmlErrorMsg").InnerText;
                result.ProductId = root.SelectSingleNode("productId").InnerText;
                result.OrderKey = root.SelectSingleNode("orderKey").InnerText;
                result.Amount = root.SelectSingleNode("amount").InnerText;
                result.CurrencyCode = root.SelectSingleNode("currencyCode").InnerText;
                result.Description = root.SelectSingleNode("description").InnerText;
                result.NotifyUrl = root.SelectSingleNode("notifyUrl").InnerText;
                result.ReturnUrl = root.SelectSingleNode("returnUrl").InnerText;
                result.MsGoodsKeyJson = root.SelectSingleNode("msGoodsKeyJson").InnerText;
                result.SecretKey = root.SelectSingleNode("secretKey").InnerText;

                // Read last, so any missing earlier element leaves this value null.
                result.MsAppKeyVerify = root.SelectSingleNode("msAppKeyVerify").InnerText;

                // Equals is ordinal and case-sensitive, so "Success" leaves IsComplete at 0.
                if (result.Result.Equals("success"))
                {
                    result.IsComplete = 1;
                }
            }
            catch
            {

            }
            return result;
        }

        /// <summary>
        /// Returns true only for a non-null root whose result child has the exact text "success". A
        /// null root, a missing node or any other text gives false.
        /// </summary>
        internal static bool ParseResult(XmlElement root)
        {
            try
            {
                // The null check on the first SelectSingleNode call keeps the second call's
                // InnerText from throwing when the node is absent.
                if (root != null && root.SelectSingleNode("result") != null && root.SelectSingleNode("result").InnerText.Equals("success"))
                {
                    return true;
                }
            }
            catch
            {

            }
            return false;
        }

        //Anti age by result
        internal static AntiAddition ParseIfAntiResult(XmlElement root)
        {
            // Result is always read first. AntiAge is set only when errMsg is empty or whitespace:
            // a msg of "18" gives 18, and an empty msg gives 0.
            AntiAddition antiResult = new AntiAddition();
            try
            {
                antiResult.Result = root.SelectSingleNode("result").InnerText;
                // A missing errMsg element throws here, so AntiAge stays 0 while Result is already
                // set.
                if (string.IsNullOrWhiteSpace(root.SelectSingleNode("errMsg").InnerText))
                {
                    string value = root.SelectSingleNode("msg").InnerText;
                    // Convert.ToInt32 throws on non-numeric text, and the empty catch leaves
                    // AntiAge at 0.
                    antiResult.AntiAge = string.IsNullOrWhiteSpace(value) ? 0 : Convert.ToInt32(value);
                }
            }
            catch
            {

            }
            return antiResult;
        }

        //advert place
        internal static Advertplace ParseAdvertPlace(XmlElement root)
        {
            // If the root has neither AdvertPlaceId nor Code 710, an empty placement is returned:
            // numbers 0, strings null and AdvertList null.
            Advertplace place = new Advertplace();
            try
            {
                // The presence of AdvertPlaceId means a full placement follows, both in attributes
                // and in child nodes.
                if (root.Attributes.GetNamedItem("AdvertPlaceId") != null)
                {
                    place.AdvertPlaceId = long.Parse(root.Attributes.GetNamedItem("AdvertPlaceId").InnerText);
                    place.AdvertPlaceKey = root.Attributes.GetNamedItem("AdvertPlaceKey").InnerText;
                    place.Type = int.Parse(root.Attributes.GetNamedItem("Type").InnerText);
                    String isCloseBtn = root.Attributes.GetNamedItem("IsCloseBtn").InnerText;
                    // An empty IsCloseBtn defaults to 1, so "" gives 1 and "0" gives 0. If the
                    // attribute is missing altogether, GetNamedItem returns null and this line
                    // throws.
                    place.IsCloseBtn = isCloseBtn == string.Empty ? 1 : int.Parse(isCloseBtn);
                    place.Width = int.Parse(root.Attributes.GetNamedItem("Width").InnerText);
                    place.Height = int.Parse(root.Attributes.GetNamedItem("Height").InnerText);
                    place.RefreshTime = int.Parse(root.Attributes.GetNamedItem("RefreshTime").InnerText);
                    place.StopFlag = int.Parse(root.Attributes.GetNamedItem("StopFlag").InnerText);

                    // The list is created only after all attributes have parsed. A failing
                    // attribute therefore leaves AdvertList null, and Advert1 falls back to an
                    // empty Advert.
                    place.AdvertList = new List<Advert>();
                    foreach (XmlNode item in root.ChildNodes)
                    {
                        // ParseAdvert catches its own errors, so a malformed child still adds a
                        // partly filled Advert instead of stopping the loop.
                        Advert advert = ParseAdvert(item);
                        place.AdvertList.Add(advert);
                    }
                }
                //code 710
                else if (root.Attributes.GetNamedItem("Code") != null && root.Attributes.GetNamedItem("Code").InnerText == "710")
                {
                    // Code 710 marks the placement as stopped, with StopFlag 1 and no adverts.
                    place.StopFlag = 1;
                }

            }
            catch
            {

            }
            return place;
        }
        //ad
        internal static Advert ParseAdvert(XmlNode root)
        {
            // Attributes are read in order, and a missing one throws. Fields before it stay set,
            // fields after it keep their defaults, and the advert is returned either way.
            Advert ad = new Advert();
            try
            {
                ad.AdvertId = long.Parse(root.Attributes.GetNamedItem("Id").InnerText);
                ad.AdvertKey = root.Attributes.GetNamedItem("Key").InnerText;
                ad.Source = root.Attributes.GetNamedItem("Source").InnerText;
                ad.ResourceType = int.Parse(root.Attributes.GetNamedItem("ResourceType").InnerText);
                ad.Method = int.Parse(root.Attributes.GetNamedItem("Method").InnerText);
                ad.Link = root.Attributes.GetNamedItem("Link").InnerText;

                ad.MarketIdType = root.Attributes.GetNamedItem("MarketIdType").InnerText;
                ad.MarketWebUrl = root.Attributes.GetNamedItem("MarketWebUrl").InnerText;
                ad.MarketStoreUrl = root.Attributes.GetNamedItem("MarketStoreUrl").InnerText;
                ad.MarketId = root.Attributes.GetNamedItem("MarketId").InnerText;
                ad.IsForce = int.Parse(root.Attributes.GetNamedItem("IsForce").InnerText);
                ad.VideoTime = int.Parse(root.Attributes.GetNamedItem("VideoTime").InnerText);
                ad.AdvertResourceId= root.Attributes.GetNamedItem("AdvertResourceId").InnerText;
                ad.pfnName= root.Attributes.GetNamedItem("pfnName").InnerText;
            }
            catch
            {

            }
            return ad;
        }
        /// <summary>
        /// Builds a colon-separated list of AppKey values for tasks whose package folder exists
        /// under LocalApplicationData\Packages. It then reports that list once through
        /// AdvertService, and reports nothing when no folder matches.
        /// </summary>
        internal static void ParseAdvertTask(XmlNode root)
        {
            try
            {
                // With no child tasks there is nothing to check and no report is sent.
                if (root.ChildNodes.Count == 0)
                {
                    return;
                }
                string userpath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                // Starts as null; string concatenation treats null as empty, so the first match
                // gives "key:".
                string installedAppKeys = null;
                foreach(XmlNode xmlItem in root.ChildNodes)
                {
                    AdvertTask at = new AdvertTask();
                    // The cast throws for a non-element child such as a comment. That exception
                    // reaches the outer catch, which ends the loop and skips the report.
                    XmlElement xmlElement = (XmlElement)xmlItem;
                    // GetAttribute returns "" for an absent attribute, so a missing AdvertId makes
                    // long.Parse throw.
                    at.AdvertId = long.Parse(xmlElement.GetAttribute("AdvertId"));
                    at.AdvertKey = xmlElement.GetAttribute("AdvertKey");
                    at.AppKey = xmlElement.GetAttribute("AppKey");
                    at.PfnName = xmlElement.GetAttribute("PfnName");
                    // For PfnName P1 the path is the local application data folder followed by
                    // \Packages\P1.
                    string pfnPath = string.Format("{0}\\Packages\\{1}", userpath, at.PfnName);
                    if (Directory.Exists(pfnPath))
                    {
                        installedAppKeys = installedAppKeys + at.AppKey + ":";
                    }
                }
                if (!string.IsNullOrEmpty(installedAppKeys))
                {
                    // Drops the trailing colon, so "A:B:" becomes "A:B".
                    AdvertService.ReportInstalledApps(installedAppKeys.Substring(0, installedAppKeys.Length - 1));
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// A root named Error gives Result "fail" and IsComplete 0. Any other root is marked
        /// complete and successful before its fields are read. If Id or Token is then missing, the
        /// catch sets IsComplete back to 0 while Result stays "success".
        /// </summary>
        internal static SignIn ParseSignIn(XmlElement root)
        {
            SignIn signIn = new SignIn();
            try
            {
                if (root.Name == "Error")
                {
                    signIn.Result = "fail";
                    signIn.IsComplete = 0;
                }
                else
                {
                    signIn.IsComplete = 1;
                    signIn.Result = "success";
                    signIn.UserId = root.SelectSingleNode("Id").InnerText;
                    signIn.Token = root.SelectSingleNode("Token").InnerText;
                    // Account, BindEmail and BindPhone come from root attributes. GetAttribute
                    // returns "" when an attribute is absent, so these three reads do not throw.
                    signIn.UserName = root.GetAttribute("Account");
                    signIn.BindEmail = root.GetAttribute("BindEmail");
                    signIn.BindPhone = root.GetAttribute("BindPhone");
                }
            }
            catch
            {
                signIn.IsComplete = 0;
            }
            return signIn;
        }

        /// <summary>
        /// Account and Password are read as child elements here, not as the Account attribute
        /// ParseSignIn uses. A missing one sets IsComplete to 0.
        /// </summary>
        internal static Guest ParseGuest(XmlElement root)
        {
            Guest guest = new Guest();
            try
            {
                if (root.Name == "Error")
                {
                    guest.IsComplete = 0;

                }
                else
                {
                    guest.IsComplete = 1;
                    guest.Account = root.SelectSingleNode("Account").InnerText;
                    guest.Password = root.SelectSingleNode("Password").InnerText;
                }
            }
            catch
            {
                guest.IsComplete = 0;
            }
            return guest;
        }

        /// <summary>
        /// Only the root name is checked: Error gives 0 and any other element gives 1, with no
        /// content read. A null root throws on Name and also yields 0.
        /// </summary>
        internal static ConfirmResult ParserRegistry(XmlElement root)
        {
            ConfirmResult confirmResult = new ConfirmResult();
            try
            {
                if (root.Name == "Error")
                {
                    confirmResult.IsComplete = 0;
                }
                else
                {
                    confirmResult.IsComplete = 1;
                }
            }
            catch
            {
                confirmResult.IsComplete = 0;
            }
            return confirmResult;
        }

        /// <summary>
        /// Follows the same rule as ParserRegistry: an Error root gives 0 and any other root gives
        /// 1.
        /// </summary>
        internal static ConfirmResult ParserAssetId(XmlElement root)
        {
            ConfirmResult confirmResult = new ConfirmResult();
            try
            {
                if (root.Name == "Error")
                {
                    confirmResult.IsComplete = 0;
                }
                else
                {
                    confirmResult.IsComplete = 1;
                }
            }
            catch
            {
                confirmResult.IsComplete = 0;
            }
            return confirmResult;
        }

        /// <summary>
        /// Has no catch of its own, so every failure here propagates to the caller;
        /// ParserAssetsResult catches it and reports 0.
        /// </summary>
        internal static Result.AssetsList ParserAssets(XmlElement root)
        {
            Result.AssetsList assets = new Result.AssetsList();
            XmlNodeList nodeList = root.ChildNodes;
            List<Result.AssetsInfo> list = new List<Result.AssetsInfo>();
            foreach (XmlNode item in nodeList)
            {
                // The cast throws for a child that is not an element, such as whitespace text or a
                // comment.
                XmlElement element = (XmlElement)item;
                Result.AssetsInfo assetsInfo = new Result.AssetsInfo();
                assetsInfo.Id = element.GetAttribute("Id");
                assetsInfo.Comment = element.GetAttribute("Comment");
                // SelectSingleNode returns null when DigitalGoods is missing, and the GetAttribute
                // calls below then throw.
                XmlElement goodsElement = (XmlElement)item.SelectSingleNode("DigitalGoods");
                // Each asset gets Count 1 whatever the XML holds. Tag, Name or Price attributes
                // that are absent become "".
                assetsInfo.DigitalGoods = new Result.DigitalGoods()
                {
                    Tag = goodsElement.GetAttribute("Tag"),
                    Name = goodsElement.GetAttribute("Name"),
                    Price = goodsElement.GetAttribute("Price"),
                    Count = 1
                };

                list.Add(assetsInfo);
            }
            assets.Assets = list;
            return assets;
        }

        /// <summary>
        /// assetsList is set to an empty list first so the out parameter has a value even on
        /// failure. IsComplete is 1 when ParserAssets returns without throwing.
        /// </summary>
        internal static ConfirmResult ParserAssetsResult(XmlElement root, out Result.AssetsList assetsList)
        {
            assetsList = new Result.AssetsList();
            ConfirmResult confirmResult = new ConfirmResult();
            try
            {
                Result.AssetsList parsedAssets = ParserAssets(root);
                if (parsedAssets == null)
                {
                    confirmResult.IsComplete = 0;
                }
                else
                {
                    confirmResult.IsComplete = 1;
                    assetsList = parsedAssets;
                }
            }
            catch
            {
                confirmResult.IsComplete = 0;
            }
            return confirmResult;
        }

        /// <summary>
        /// Reads only the Result element, and a missing one sets Result to "fail". IsComplete is
        /// never set here, so it stays 0 in every case.
        /// </summary>
        internal static PhoneSignIn ParsePhoneCode(XmlElement root)
        {
            PhoneSignIn phoneSignIn = new PhoneSignIn();
            try
            {
                phoneSignIn.Result = root.SelectSingleNode("Result").InnerText;
            }
            catch
            {
                phoneSignIn.Result = "fail";
            }
            return phoneSignIn;
        }
        /// <summary>
        /// On an exception after the Error check, such as a missing Id or Token, Result becomes
        /// "fail" and IsComplete 0.
        /// </summary>
        internal static PhoneSignIn ParsePhoneLogin(XmlElement root)
        {
            // Like ParseSignIn without the bind fields; a root named Error gives Result "fail" and
            // IsComplete 0.
            PhoneSignIn phoneSignIn = new PhoneSignIn();
            try
            {
                if (root.Name == "Error")
                {
                    phoneSignIn.Result = "fail";
                    phoneSignIn.IsComplete = 0;
                }
                else
                {
                    // Success values are set before Id and Token are read, which is why the catch
                    // has to reset both Result and IsComplete.
                    phoneSignIn.IsComplete = 1;
                    phoneSignIn.Result = "success";
                    phoneSignIn.UserId = root.SelectSingleNode("Id").InnerText;
                    phoneSignIn.Token = root.SelectSingleNode("Token").InnerText;
                    phoneSignIn.UserName = root.GetAttribute("Account");
                }
            }
            catch
            {
                phoneSignIn.Result = "fail";
                phoneSignIn.IsComplete = 0;
            }
            return phoneSignIn;
        }

        /// <summary>
        /// Reads the lowercase result element, unlike the capitalized Result that ParsePhoneCode
        /// reads. A missing element gives "fail".
        /// </summary>
        internal static Bind ParseBind(XmlElement root)
        {
            Bind bind = new Bind();
            try
            {
                bind.Result = root.SelectSingleNode("result").InnerText;
            }
            catch
            {
                bind.Result = "fail";
            }
            return bind;
        }
    }
}
