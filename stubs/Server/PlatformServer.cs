// Stands in for the game platform server and the store backend, kept in memory, for runs and
// tests on this machine. One listener on http://127.0.0.1:PORT/ serves both hosts: point the
// appSettings GamePlatformHost and StoreBackendHost at http://127.0.0.1:PORT.
// Run: mono Server.exe PORT   (tests: PlatformServer.Start(port) in-process)
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json;

namespace Stubs.Server
{
    public static class PlatformServer
    {
        // Values /init sends; tests may change them.
        public static int AntiAdditionOpen = 1, CloseGame = 1, CommunityOpen = 1, PlayerLevel = 1;
        public static string Flag = "|Trial|", Debug = "|OpenCsd|", MsAppKeyVerify = "", Price = "6.00", Currency = "CNY";

        public static string Url { get; private set; }
        // Every request received (path and query as sent).
        public static readonly List<string> Requests = new List<string>();
        // Last code sent to each phone number or email address.
        public static readonly Dictionary<string, string> Codes = new Dictionary<string, string>();

        class User { public string Id, Account, Password, Email = "", Phone = ""; }
        class Asset { public string Id, Goods, Comment; }
        class Order { public string Key, Token, Goods, Amount, Currency, Secret, Status = "Created", TransactionId; public bool Paid; }
        class Reply { public int Status = 200; public string Type; public byte[] Body; }

        static readonly object Gate = new object();
        static HttpListener listener;
        static int seq = 10000;
        static readonly Random Rnd = new Random();
        static readonly HashSet<string> tokens = new HashSet<string>();
        static readonly HashSet<string> tickets = new HashSet<string>();
        static readonly Dictionary<string, User> users = new Dictionary<string, User>();
        static readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
        static readonly Dictionary<string, List<Asset>> assets = new Dictionary<string, List<Asset>>();
        static readonly Dictionary<string, Order> orders = new Dictionary<string, Order>();
        static readonly Dictionary<string, int> ages = new Dictionary<string, int>();
        static readonly Dictionary<string, int> ratings = new Dictionary<string, int>();

        static readonly string[] Ways = { "Phone", "Microsoft", "QQ" };
        // Ad places: key, Type (1 popup, 2 bottom bar, 3 couplet, 4 splash), ResourceType (1 image, 2 page, 3 video), width, height.
        static readonly string[] PlaceKeys = { "image", "web", "couplet", "video" };
        static readonly int[][] PlaceDefs = { new[] { 1, 1, 400, 300 }, new[] { 2, 2, 728, 90 }, new[] { 3, 1, 160, 600 }, new[] { 4, 3, 800, 450 } };
        static readonly string[] Pages = { "/page/", "/web/indexh4/", "/csd/index", "/uc/index", "/user/module/", "/privacy/user", "/sso/forgetpwd", "/advert/" };

        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]));
            Console.WriteLine("Platform stand-in listening on " + Url);
            Thread.Sleep(Timeout.Infinite);
        }

        public static void Start(int port)
        {
            lock (Gate)
            {
                if (listener != null) return;
                Url = "http://127.0.0.1:" + port;
                listener = new HttpListener();
                listener.Prefixes.Add(Url + "/");
                listener.Start();
            }
            new Thread(Loop) { IsBackground = true, Name = "PlatformServer" }.Start();
        }

        static void Loop()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        }

        static void Serve(HttpListenerContext ctx)
        {
            Reply reply;
            try
            {
                string raw = ctx.Request.RawUrl;
                lock (Requests) Requests.Add(raw);
                int queryStart = raw.IndexOf('?');
                string path = Uri.UnescapeDataString(queryStart < 0 ? raw : raw.Substring(0, queryStart));
                var q = Parse(queryStart < 0 ? "" : raw.Substring(queryStart + 1));
                lock (Gate) reply = Route(path, q);
            }
            catch (Exception e)
            {
                reply = Text(e.Message);
                reply.Status = 500;
            }
            try
            {
                ctx.Response.StatusCode = reply.Status;
                ctx.Response.ContentType = reply.Type;
                ctx.Response.ContentLength64 = reply.Body.Length;
                ctx.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                ctx.Response.Close();
            }
            catch { }
        }

        static Dictionary<string, string> Parse(string query)
        {
            var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string pair in query.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string k = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
                if (!d.ContainsKey(k)) d[k] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
            }
            return d;
        }

        // The first argument present under any of the names, else "".
        static string Arg(this Dictionary<string, string> q, params string[] names)
        {
            foreach (string n in names)
                if (q.TryGetValue(n, out string v) && v.Length > 0) return v;
            return "";
        }

        static Reply Route(string path, Dictionary<string, string> q)
        {
            string p = path.ToLowerInvariant().TrimEnd('/');
            string last = path.Substring(path.TrimEnd('/').LastIndexOf('/') + 1).TrimEnd('/');
            string token = q.Arg("token");
            switch (p)
            {
                case "/init": return Init(q);
                case "/initmarketing":
                case "/initcid":
                case "/initpush": return Result(tokens.Contains(token));
                case "/initlanguage_1_1": return Language();
                case "/user/signin": return SignIn(q);
                case "/user/normalsignup": return Register(q);
                case "/user/getnewaccount": return Guest();
                case "/user/getcode": return PhoneCode(q.Arg("phonenumber"));
                case "/user/phonesignup": return PhoneSignUp(q);
                case "/user/sendidentiemail/bindemailsave":
                case "/user/sendidenticode/bind": return SendCode(Target(q));
                case "/user/bindemailsavesdk": return Bind(q, true);
                case "/user/bindtelsdk": return Bind(q, false);
                case "/user/certificationstatus": return CertStatus(token);
                case "/user/certification": return Certify(token, q.Arg("card_id"), q.Arg("real_name"));
                case "/assets": return Assets(token);
                case "/asset/use": return UseAsset(token, q.Arg("assetId"));
                case "/user/ratingreview": ratings[RatingKey(q)] = RatingCount(q) + 1; return Text("success");
                case "/user/isratingreview": return Text(RatingCount(q).ToString());
                case "/store/notify": return Notify(q);
                case "/ad1_1/index": return Xml(Place(q.Arg("advertplacekey", "placekey", "key"), q.Arg("isonlypic").ToLowerInvariant() == "true"));
                case "/ad1_1/show":
                case "/ad1_1/click":
                case "/ad1_1/backscreen": return Result(PlaceKeys.Contains(q.Arg("advertplacekey", "placekey", "key")));
                case "/ad1_1/install": return Result(true);
                case "/ad1_1/tasks": return Tasks();
            }
            if (p.StartsWith("/refresh/")) return Text(tokens.Contains(last) ? "success" : "fail");
            if (p.StartsWith("/pay/microsoft/getaccesstoken/")) return AccessToken(last);
            if (p.StartsWith("/pay/microsoft/verify/")) return Verify(q);
            if (p.StartsWith("/store/getgoodspay")) return GoodsPay(q.Arg("goodskey"), q.Arg("region"));
            if (p.StartsWith("/store/return/")) return Cancel(last);
            if (p.StartsWith("/store/") && q.Arg("paymentcode").ToLowerInvariant() == "microsoft") return NewOrder(last, q);
            if (p.StartsWith("/store/")) return Html("Store", "Store of " + last);
            if (p.StartsWith("/img/")) return Image(last, q.Arg("w"), q.Arg("h"));
            if (p.StartsWith("/video/")) return Video();
            if (Pages.Any(x => (p + "/").StartsWith(x))) return Html(last, path + " " + string.Join(" ", q.Select(kv => kv.Key + "=" + kv.Value)));
            var notFound = Text("not found");
            notFound.Status = 404;
            return notFound;
        }

        // ---- init, language ----

        static Reply Init(Dictionary<string, string> q)
        {
            if (q.Arg("Key") == "") return Error("Key is empty");
            string token = NewToken();
            return Xml(new XElement("Init",
                new XElement("Token", new XAttribute("Id", token)),
                new XElement("Debug", Debug),
                new XElement("Flag", Flag),
                new XElement("ThirdLoginList", Ways.Select(w => new XElement("ThirdLogin", new XAttribute("Id", w), new XAttribute("Icon", Icon(w)), new XAttribute("Width", 50), new XAttribute("Height", 50)))),
                new XElement("PlayerLevel", PlayerLevel),
                new XElement("Config",
                    new XElement("Community", new XElement("Open", CommunityOpen)),
                    new XElement("AntiAddiction", new XElement("Open", AntiAdditionOpen), new XElement("CloseGame", CloseGame))),
                new XElement("Payment", new XAttribute("Url", Url + "/store/" + token))));
        }

        static string NewToken()
        {
            string t = Guid.NewGuid().ToString("N");
            tokens.Add(t);
            return t;
        }

        static string Icon(string way) => Url + "/img/" + way + ".png?w=50&h=50";

        static Reply Language()
        {
            var data = Ways.Select((w, i) => new { Used = "1", Name = w, Sort = (i + 1).ToString(), Id = w, Icon = Icon(w), Height = "50", Width = "50" }).ToList();
            return Json(new { Message = "success", Code = "0", Data = data, ThirdLoginList = data.Select(d => new { d.Id, d.Width, d.Height, d.Icon }) });
        }

        // ---- accounts ----

        static XElement UserXml(User u, string token) => new XElement("User",
            new XAttribute("Account", u.Account), new XAttribute("BindEmail", u.Email), new XAttribute("BindPhone", u.Phone),
            new XElement("Id", u.Id), new XElement("Token", token));

        static string Session(string token, User u)
        {
            if (token == "") token = NewToken();
            sessions[token] = u.Account;
            return token;
        }

        static User NewUser(string account, string password)
        {
            var u = new User { Id = (++seq).ToString(), Account = account, Password = password };
            users[account] = u;
            return u;
        }

        static Reply SignIn(Dictionary<string, string> q)
        {
            if (!users.TryGetValue(q.Arg("account"), out User u) || u.Password == "" || u.Password != q.Arg("password"))
                return Error("Wrong account or password");
            return Xml(UserXml(u, Session(q.Arg("token"), u)));
        }

        static Reply Register(Dictionary<string, string> q)
        {
            string account = q.Arg("account"), password = q.Arg("password");
            if (account == "" || password == "") return Error("Account and password are required");
            if (users.ContainsKey(account)) return Error("Account already exists");
            User u = NewUser(account, password);
            return Xml(new XElement("User", new XAttribute("Account", account), new XElement("Id", u.Id)));
        }

        static Reply Guest()
        {
            string account = "guest" + (seq + 1), password = NewCode(8);
            NewUser(account, Md5Base64(password));
            return Xml(new XElement("Guest", new XElement("Account", account), new XElement("Password", password)));
        }

        static string NewCode(int length)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < length; i++) sb.Append((char)('0' + Rnd.Next(10)));
            return sb.ToString();
        }

        static void Send(string target)
        {
            Codes[target] = NewCode(6);
            Console.WriteLine("code for " + target + ": " + Codes[target]);
        }

        static Reply PhoneCode(string phone)
        {
            if (phone != "") Send(phone);
            return Xml(new XElement("PhoneCode", new XElement("Result", phone != "" ? "True" : "False")));
        }

        static Reply PhoneSignUp(Dictionary<string, string> q)
        {
            string phone = q.Arg("phonenumber");
            if (phone == "" || !Codes.TryGetValue(phone, out string code) || code != q.Arg("code")) return Error("Wrong code");
            Codes.Remove(phone);
            if (!users.TryGetValue(phone, out User u)) { u = NewUser(phone, ""); u.Phone = phone; }
            return Xml(UserXml(u, Session(q.Arg("token"), u)));
        }

        static string Target(Dictionary<string, string> q) => q.Arg("email", "tel", "phone", "phonenumber", "mobile", "account");

        static Reply SendCode(string target)
        {
            if (target != "") Send(target);
            return Result(target != "");
        }

        // The code must be the one sent to that address; a signed-in user gets the binding.
        static Reply Bind(Dictionary<string, string> q, bool email)
        {
            string target = Target(q);
            if (target == "" || !Codes.TryGetValue(target, out string code) || code != q.Arg("code")) return Result(false);
            Codes.Remove(target);
            if (sessions.TryGetValue(q.Arg("token"), out string account) && users.TryGetValue(account, out User u))
            {
                if (email) u.Email = target; else u.Phone = target;
            }
            return Result(true);
        }

        // ---- certification ----

        static string Who(string token) => sessions.TryGetValue(token, out string a) ? "user:" + a : "token:" + token;

        static XElement Cert(string result, string err, string msg) =>
            new XElement("Certification", new XElement("result", result), new XElement("errMsg", err), new XElement("msg", msg));

        static Reply CertStatus(string token)
        {
            if (token != "" && ages.TryGetValue(Who(token), out int age)) return Xml(Cert("True", "", age.ToString()));
            return Xml(Cert("False", "Not certified", ""));
        }

        static Reply Certify(string token, string card, string name)
        {
            int age = Age(card);
            if (token == "" || name.Trim() == "" || age < 0) return Xml(Cert("fail", "Invalid identity number or name", ""));
            ages[Who(token)] = age;
            return Xml(Cert("success", "", age.ToString()));
        }

        // 18 characters, 17 digits then a digit or X; characters 7-14 are the birth date YYYYMMDD.
        static int Age(string id)
        {
            if (id.Length != 18 || !id.Take(17).All(c => c >= '0' && c <= '9') || !"0123456789Xx".Contains(id[17])) return -1;
            if (!DateTime.TryParseExact(id.Substring(6, 8), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime birth)
                || birth > DateTime.Today || birth.Year < 1900) return -1;
            int age = DateTime.Today.Year - birth.Year;
            if (birth.AddYears(age) > DateTime.Today) age--;
            return age;
        }

        // ---- assets, rating ----

        // Each token starts with two assets.
        static List<Asset> AssetsOf(string token)
        {
            if (!assets.TryGetValue(token, out var list))
            {
                list = new List<Asset>();
                for (int i = 0; i < 2; i++) list.Add(new Asset { Id = (++seq).ToString(), Goods = "gem60", Comment = "starter" });
                assets[token] = list;
            }
            return list;
        }

        static Reply Assets(string token)
        {
            if (token == "") return Error("No token");
            return Xml(new XElement("Assets", AssetsOf(token).Select(a => new XElement("Asset",
                new XAttribute("Id", a.Id), new XAttribute("Comment", a.Comment),
                new XElement("DigitalGoods", new XAttribute("Tag", a.Goods), new XAttribute("Name", a.Goods), new XAttribute("Price", Price))))));
        }

        static Reply UseAsset(string token, string id)
        {
            if (token == "") return Error("No token");
            int n = AssetsOf(token).RemoveAll(a => a.Id == id);
            return n > 0 ? Xml(new XElement("Asset", new XAttribute("Id", id), new XElement("result", "success"))) : Error("No such asset");
        }

        static string RatingKey(Dictionary<string, string> q) => q.Arg("appkey") + "|" + q.Arg("customerkey", "token");

        static int RatingCount(Dictionary<string, string> q) => ratings.TryGetValue(RatingKey(q), out int n) ? n : 0;

        // ---- store, orders, notify ----

        static Reply GoodsPay(string goods, string region)
        {
            var list = new XElement("List");
            if (goods != "")
                list.Add(new XElement("Pay", new XAttribute("PaymentCode", "microsoft"), new XAttribute("PaymentType", "S"),
                    new XAttribute("PaymentCountry", region != "" ? region : "CN"), new XAttribute("GoodsKey", goods),
                    new XAttribute("Price", Price), new XAttribute("Currency", Currency)));
            return Xml(new XElement("ROOT", list));
        }

        static Reply NewOrder(string token, Dictionary<string, string> q)
        {
            string goods = q.Arg("goodsKey");
            if (goods == "") return Xml(new XElement("microsoft", new XElement("xmlResult", "fail"), new XElement("xmlErrorMsg", "No goods key")));
            var o = new Order { Key = "MG" + (++seq), Token = token, Goods = goods, Amount = Price, Currency = Currency, Secret = Guid.NewGuid().ToString("N") };
            orders[o.Key] = o;
            return Xml(new XElement("microsoft",
                new XElement("xmlResult", "success"), new XElement("xmlErrorMsg", ""),
                new XElement("productId", goods), new XElement("orderKey", o.Key),
                new XElement("amount", o.Amount), new XElement("currencyCode", o.Currency),
                new XElement("description", goods + " x " + (q.Arg("goodsnum") == "" ? "1" : q.Arg("goodsnum"))),
                new XElement("notifyUrl", Url + "/store/notify"), new XElement("returnUrl", Url + "/store/return/" + o.Key),
                new XElement("msGoodsKeyJson", ""), new XElement("secretKey", o.Secret), new XElement("msAppKeyVerify", MsAppKeyVerify)));
        }

        // v1 (JalviTo): md5(microsoft|amount|currency|transactionid|status|md5(secret));
        // v2 (DallaRex): the same plus |orderKey. The inner md5 may be either hex case.
        static bool SignOk(Order o, Dictionary<string, string> q)
        {
            string inner = Md5Hex(o.Secret);
            string tail = q.Arg("version") == "v1" ? "" : "|" + o.Key;
            foreach (string i in new[] { inner, inner.ToUpperInvariant() })
            {
                string text = "microsoft|" + o.Amount + "|" + o.Currency + "|" + q.Arg("transactionId") + "|" + q.Arg("status") + "|" + i + tail;
                if (string.Equals(Md5Hex(text), q.Arg("sign"), StringComparison.OrdinalIgnoreCase)) return true;
            }
            return false;
        }

        static Reply Notify(Dictionary<string, string> q)
        {
            if (!orders.TryGetValue(q.Arg("orderKey"), out Order o) || !SignOk(o, q)) return Result(false);
            o.Status = q.Arg("status");
            if (o.Status == "Succeeded" && !o.Paid)
            {
                o.Paid = true;
                o.TransactionId = q.Arg("transactionId");
                AssetsOf(o.Token).Add(new Asset { Id = (++seq).ToString(), Goods = o.Goods, Comment = o.Key });
            }
            return Result(true);
        }

        static Reply Cancel(string orderKey)
        {
            if (!orders.TryGetValue(orderKey, out Order o) || o.Paid) return Text("fail");
            o.Status = "Cancelled";
            return Text("success");
        }

        static Reply AccessToken(string token)
        {
            if (token == "") return Json(new { code = "1", data = "" });
            string t = Guid.NewGuid().ToString("N");
            tickets.Add(t);
            return Json(new { code = "0", data = t });
        }

        static Reply Verify(Dictionary<string, string> q)
        {
            if (!orders.TryGetValue(q.Arg("order_key"), out Order o) || !tickets.Contains(q.Arg("access_token")) || q.Arg("ms_store_id_secret") == "")
                return Json(new { code = "1", data = "" });
            if (o.TransactionId == null) o.TransactionId = Guid.NewGuid().ToString();
            return Json(new { code = "0", data = new { orderId = o.TransactionId, status = o.Paid ? "Expired" : "Active" } });
        }

        // ---- ads ----

        static XElement Place(string key, bool onlyPic)
        {
            int i = Array.IndexOf(PlaceKeys, key);
            if (i < 0) return new XElement("AdvertPlace", new XAttribute("Code", "710"));
            int[] def = PlaceDefs[i];
            var place = new XElement("AdvertPlace",
                new XAttribute("AdvertPlaceId", i + 1), new XAttribute("AdvertPlaceKey", key), new XAttribute("Type", def[0]),
                new XAttribute("IsCloseBtn", 1), new XAttribute("Width", def[2]), new XAttribute("Height", def[3]),
                new XAttribute("RefreshTime", 20), new XAttribute("StopFlag", 0));
            for (int n = 1; n <= (def[0] == 3 ? 2 : 1); n++)
            {
                string advertKey = key + n;
                int resourceType = onlyPic ? 1 : def[1];
                string source = resourceType == 1 ? Url + "/img/" + advertKey + ".png?w=" + def[2] + "&h=" + def[3] : resourceType == 2 ? Url + "/page/" + advertKey : Url + "/video/" + advertKey + ".mp4";
                place.Add(new XElement("Advert",
                    new XAttribute("Id", (i + 1) * 10 + n), new XAttribute("Key", advertKey), new XAttribute("Source", source),
                    new XAttribute("ResourceType", resourceType), new XAttribute("Method", 1), new XAttribute("Link", Url + "/page/landing-" + advertKey),
                    new XAttribute("MarketIdType", ""), new XAttribute("MarketWebUrl", ""), new XAttribute("MarketStoreUrl", ""),
                    new XAttribute("MarketId", ""), new XAttribute("IsForce", 0), new XAttribute("VideoTime", resourceType == 3 ? 15 : 0),
                    new XAttribute("AdvertResourceId", "res-" + advertKey), new XAttribute("pfnName", Pfn(advertKey))));
            }
            return place;
        }

        static string Pfn(string advertKey) => "Example." + advertKey + "_8wekyb3d8bbwe";

        static Reply Tasks() => Xml(new XElement("Tasks", PlaceKeys.Select((k, i) => new XElement("Task",
            new XAttribute("AdvertId", (i + 1) * 10 + 1), new XAttribute("AdvertKey", k + 1), new XAttribute("AppKey", "app-" + k), new XAttribute("PfnName", Pfn(k + 1))))));

        // ---- media ----

        static Reply Image(string name, string w, string h)
        {
            int width = int.TryParse(w, out int a) ? Math.Max(1, Math.Min(a, 2000)) : 50;
            int height = int.TryParse(h, out int b) ? Math.Max(1, Math.Min(b, 2000)) : 50;
            int hash = name.Aggregate(17, (s, c) => s * 31 + c) & 0xFFFFFF;
            using (var bmp = new Bitmap(width, height))
            using (var g = Graphics.FromImage(bmp))
            using (var ms = new MemoryStream())
            {
                g.Clear(Color.FromArgb(255, 64 + (hash & 0x7F), 64 + ((hash >> 8) & 0x7F), 64 + ((hash >> 16) & 0x7F)));
                g.DrawRectangle(Pens.White, 0, 0, width - 1, height - 1);
                bmp.Save(ms, ImageFormat.Png);
                return new Reply { Type = "image/png", Body = ms.ToArray() };
            }
        }

        // An mp4 "ftyp" box: a file that names itself as video and holds no frames.
        static Reply Video() => new Reply
        {
            Type = "video/mp4",
            Body = new byte[] { 0, 0, 0, 24 }.Concat(Encoding.ASCII.GetBytes("ftypisom")).Concat(new byte[] { 0, 0, 2, 0 }).Concat(Encoding.ASCII.GetBytes("isommp41")).ToArray()
        };

        // ---- replies ----

        static Reply Text(string s) => new Reply { Type = "text/plain; charset=utf-8", Body = Encoding.UTF8.GetBytes(s) };
        static Reply Xml(XElement x) => new Reply { Type = "text/xml; charset=utf-8", Body = Encoding.UTF8.GetBytes(x.ToString(SaveOptions.DisableFormatting)) };
        static Reply Json(object o) => new Reply { Type = "application/json; charset=utf-8", Body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(o)) };
        static Reply Result(bool ok) => Xml(new XElement("Response", new XElement("result", ok ? "success" : "fail")));
        static Reply Error(string message) => Xml(new XElement("Error", new XElement("Message", message)));

        static Reply Html(string title, string body) => new Reply
        {
            Type = "text/html; charset=utf-8",
            Body = Encoding.UTF8.GetBytes("<!DOCTYPE html><html><head><title>" + WebUtility.HtmlEncode(title) + "</title></head><body><h1>"
                + WebUtility.HtmlEncode(title) + "</h1><p>" + WebUtility.HtmlEncode(body) + "</p></body></html>")
        };

        static byte[] Md5(string s) { using (var m = MD5.Create()) return m.ComputeHash(Encoding.UTF8.GetBytes(s)); }
        static string Md5Hex(string s) => BitConverter.ToString(Md5(s)).Replace("-", "").ToLowerInvariant();
        static string Md5Base64(string s) => Convert.ToBase64String(Md5(s));
    }
}
