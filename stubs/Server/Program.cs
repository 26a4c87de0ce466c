// Stand-in for the SDK's backend (an ad, billing and sign-in service), which is not rebuilt here.
// A small HttpListener server on 127.0.0.1 that answers each endpoint the SDK calls (src/Service/UrlInvariant.cs)
// in the form the SDK's parsers read (src/Utilities/XmlParser.cs), with plain in-memory state: registered app keys
// and their tokens, accounts, assets, pay orders, ad units, rewards, wall tasks, ratings and logs.
// Start: dotnet run --project stubs/Server -- [port] [appKey ...] [--account=name:password ...]   (defaults: 5080, demo-app)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SeldaLor.StandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            var keys = args.Skip(1).Where(a => !a.StartsWith("--account=")).ToArray();
            var backend = new Backend(port, keys.Length > 0 ? keys : new[] { "demo-app" });
            foreach (var account in args.Where(a => a.StartsWith("--account=")).Select(a => a.Substring(10).Split(':', 2)))
                backend.AddAccount(account[0], account[1]);
            backend.Start();
            Console.WriteLine("Backend stand-in listening on " + backend.BaseUrl + " (app keys: " + string.Join(", ", backend.AppKeys) + ")");
            Thread.Sleep(Timeout.Infinite);
        }
    }

    public sealed class Backend
    {
        sealed class Account
        {
            public string Id, Name, PasswordHash, Phone, Email, Token;
            public bool SignedIn;
            public List<Asset> Assets = new List<Asset>();
        }

        sealed class Asset { public string Id, GoodsKey; public int Count; }
        sealed class Goods { public string Key, Name, Tag, Price, ProductId; }
        sealed class Order { public string Key, GoodsKey, SecretKey, Status; public Account User; }
        sealed class Reward { public string Id, Content, Comment; public double Count; }
        sealed class AdUnit { public string Id, AdKey, Media, Link; public int Type, ResourceType, Width, Height, VideoTime = 15; }
        sealed class Session { public string Token, AppKey, DeviceSign; public Account User; }

        readonly object _Sync = new object();
        readonly HttpListener _Listener = new HttpListener();
        readonly Dictionary<string, Session> _Sessions = new Dictionary<string, Session>();
        readonly List<Account> _Accounts = new List<Account>();
        readonly Dictionary<string, string> _Codes = new Dictionary<string, string>();
        readonly Dictionary<string, Order> _Orders = new Dictionary<string, Order>();
        readonly Dictionary<string, List<Reward>> _Rewards = new Dictionary<string, List<Reward>>();
        readonly Dictionary<string, int> _Ratings = new Dictionary<string, int>();
        readonly Dictionary<string, Goods> _Goods = new[]
        {
            new Goods { Key = "gold-100", Name = "100 Gold", Tag = "gold", Price = "6", ProductId = "gold.100" },
            new Goods { Key = "gem-10", Name = "10 Gems", Tag = "gem", Price = "30", ProductId = "gem.10" },
        }.ToDictionary(g => g.Key);
        readonly Dictionary<string, AdUnit> _AdUnits = new[]
        {
            new AdUnit { Id = "banner-1", AdKey = "ad-banner-1", Type = 2, ResourceType = 1, Width = 480, Height = 80, Media = "banner.png", Link = "/page/advert?ad=ad-banner-1" },
            new AdUnit { Id = "video-1", AdKey = "ad-video-1", Type = 0, ResourceType = 2, Width = 800, Height = 600, Media = "video.mp4", Link = "/page/advert?ad=ad-video-1", VideoTime = 2 },
        }.ToDictionary(u => u.Id);
        readonly Dictionary<string, string> _WallTasks = new Dictionary<string, string> { { "task-1", "Sample.Game_1a2b3c" }, { "task-2", "Sample.Reader_4d5e6f" } };
        int _NextId = 1000;

        public Backend(int port, IEnumerable<string> appKeys)
        {
            BaseUrl = "http://127.0.0.1:" + port;
            AppKeys = appKeys.ToList();
            _Listener.Prefixes.Add(BaseUrl + "/");
        }

        public string BaseUrl { get; }
        public IList<string> AppKeys { get; }
        /// <summary>What the backend recorded: pay uploads, shown and clicked ads, logs, ratings, codes sent.</summary>
        public List<string> Records { get; } = new List<string>();

        void Record(string text)
        {
            Records.Add(text);
            Console.WriteLine(text);
        }

        public void Start()
        {
            _Listener.Start();
            Task.Run(async () =>
            {
                while (_Listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await _Listener.GetContextAsync(); }
                    catch (Exception) { return; }
                    _ = Task.Run(() => Serve(context));
                }
            });
        }

        public void Stop() => _Listener.Stop();

        /// <summary>An account the backend already holds (the server's --account option).</summary>
        public void AddAccount(string name, string password) { lock (_Sync) NewAccount(name, password); }

        /// <summary>Goods an account already owns, as after a paid order.</summary>
        public void AddAsset(string account, string goodsKey)
        {
            lock (_Sync) _Accounts.First(a => a.Name == account).Assets.Add(new Asset { Id = "a" + (++_NextId), GoodsKey = goodsKey, Count = 1 });
        }

        void Serve(HttpListenerContext context)
        {
            string body, type = "text/xml";
            try
            {
                var request = context.Request;
                var query = ParseQuery(request.Url.Query);
                if (request.HttpMethod == "POST")
                {
                    using var reader = new System.IO.StreamReader(request.InputStream, Encoding.UTF8);
                    foreach (var pair in ParseQuery(reader.ReadToEnd())) query.Add(pair);
                }
                lock (_Sync)
                {
                    body = Answer(request.Url.AbsolutePath, query, request.Headers["appkey"], request.RawUrl.Contains('?') ? request.RawUrl.Substring(request.RawUrl.IndexOf('?')) : "", ref type);
                }
            }
            catch (Exception ex)
            {
                body = Error(10001, ex.Message);
            }
            var bytes = type == "image/png" || type == "video/mp4" ? Media(type) : Encoding.UTF8.GetBytes(body);
            context.Response.ContentType = type + (type.StartsWith("text") ? "; charset=utf-8" : "");
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        static List<KeyValuePair<string, string>> ParseQuery(string query) =>
            query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split('=', 2))
                .Select(p => new KeyValuePair<string, string>(p[0].ToLowerInvariant(), p.Length > 1 ? WebUtility.UrlDecode(p[1]) : ""))
                .ToList();

        static string Get(List<KeyValuePair<string, string>> query, string key) =>
            query.FirstOrDefault(p => p.Key == key.ToLowerInvariant()).Value;

        /// <summary>The SDK signs its args (sorted by key, "key=value" joined by '&') with HMAC-SHA1 keyed by app key + URL.</summary>
        bool SignatureHolds(string path, string rawQuery, string appKey)
        {
            var pairs = rawQuery.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries).ToList();
            var sign = pairs.FirstOrDefault(p => p.StartsWith("sign="));
            if (sign == null || appKey == null) return false;
            var content = string.Join("&", pairs.Where(p => p != sign).Select(p => p.Split('=', 2))
                .Select(p => p[0] + "=" + WebUtility.UrlEncode(WebUtility.UrlDecode(p.Length > 1 ? p[1] : ""))).OrderBy(p => p.Split('=')[0]));
            using var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(appKey + BaseUrl + path));
            return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(content))) == WebUtility.UrlDecode(sign.Substring(5));
        }

        static string Error(int code, string message) => $"<Error Code=\"{code}\" Message=\"{Esc(message)}\"/>";
        static string Esc(string text) => SecurityElement.Escape(text ?? "");
        static string Enc(string text) => Uri.EscapeDataString(text ?? "");
        static string Root(bool ok) => $"<Result><root>{ok.ToString().ToLowerInvariant()}</root></Result>";
        static string Outcome(bool ok, string message = "") => ok ? "<Result><result>success</result><errCode>0</errCode><errMsg></errMsg><msg></msg></Result>"
            : $"<Result><result>fail</result><errCode>1</errCode><errMsg>{Esc(message)}</errMsg><msg>{Esc(message)}</msg></Result>";

        string Answer(string path, List<KeyValuePair<string, string>> q, string appKey, string rawQuery, ref string type)
        {
            // Pages a web view loads, and the media of ads.
            if (path.StartsWith("/media/")) { type = path.EndsWith(".mp4") ? "video/mp4" : "image/png"; return ""; }
            if (path == "/csd/index" || path.StartsWith("/page/"))
            {
                var viewer = FindSession(Get(q, "token"));
                if (path == "/page/store" && Get(q, "paymentType") == "S") return MSPayOrder(viewer, Get(q, "goodskey"));
                type = "text/html";
                return Page(path, viewer, q);
            }
            // Backend calls from the SDK's HttpPost (rating and logs).
            if (path == "/user/isRatingReview") { type = "text/plain"; return _Ratings.TryGetValue(Get(q, "customerkey") ?? "", out int n) ? n.ToString() : "0"; }
            if (path == "/user/ratingReview") { var who = Get(q, "customerkey") ?? ""; _Ratings[who] = (_Ratings.TryGetValue(who, out int n) ? n : 0) + 1; Record("rating " + who); type = "text/plain"; return "success"; }
            if (path == "/error/debug") { Record("log " + Get(q, "type") + " " + Get(q, "error")); type = "text/plain"; return "success"; }

            if (appKey == null || !AppKeys.Contains(appKey)) return Error(40001, "Unknown app key");
            if (!SignatureHolds(path, rawQuery, appKey)) return Error(10005, "Signature failure");
            if (path == "/init") return Init(appKey, q);

            var session = FindSession(Get(q, "token"));
            if (session == null || session.AppKey != appKey) return Error(10003, "Token disable");
            var user = session.User;
            switch (path)
            {
                case "/user/current": return UserXml(user);
                case "/user/signin":
                    {
                        var account = _Accounts.FirstOrDefault(a => a.Name == Get(q, "Account") || (a.Phone != null && a.Phone == Get(q, "Account")) || (a.Email != null && a.Email == Get(q, "Account")));
                        if (account == null || account.PasswordHash != Get(q, "Password")) return Error(30001, "Wrong account or password");
                        return SignIn(session, account);
                    }
                case "/user/normalsignup":
                    if (_Accounts.Any(a => a.Name == Get(q, "Account"))) return Error(30002, "The account already exists");
                    return SignIn(session, NewAccount(Get(q, "Account"), null).With(a => a.PasswordHash = Get(q, "Password")));
                case "/user/getcode": return Root(SendCode(Get(q, "PhoneNumber")));
                case "/user/phonesignup":
                    {
                        var phone = Get(q, "PhoneNumber");
                        if (!CodeHolds(phone, Get(q, "Code"))) return Error(30003, "The code is wrong");
                        return SignIn(session, _Accounts.FirstOrDefault(a => a.Phone == phone) ?? NewAccount(phone, GeneratePassword()).With(a => a.Phone = phone));
                    }
                case "/user/getNewAccount":
                    // A free name and a password for the user to keep; the account is made when they sign up with it.
                    return $"<NewAccount><Account>u{++_NextId}</Account><Password>{GeneratePassword()}</Password></NewAccount>";
                case "/user/allowRegister": return Outcome(true);
                case "/user/sendIdentiCode/bind": return Outcome(user != null && SendCode(Get(q, "tel")), "Sign in first");
                case "/user/sendIdentiEmail/bindEmailSave": return Outcome(user != null && SendCode(Get(q, "email")), "Sign in first");
                case "/user/bindTelSDK":
                    if (user == null || !CodeHolds(Get(q, "phonenumber"), Get(q, "code"))) return Outcome(false, "The code is wrong");
                    user.Phone = Get(q, "phonenumber");
                    return Outcome(true);
                case "/user/bindEmailSaveSDK":
                    if (user == null || !CodeHolds(Get(q, "email"), Get(q, "code"))) return Outcome(false, "The code is wrong");
                    user.Email = Get(q, "email");
                    return Outcome(true);
                case "/user/getthirdloginurl": return $"<Result><result>{Esc(BaseUrl)}/page/thirdlogin</result></Result>";
                case "/user/quwplogin":
                    {
                        var name = Get(q, "from") + ":" + Get(q, "userid");
                        return SignIn(session, _Accounts.FirstOrDefault(a => a.Name == name) ?? NewAccount(name, GeneratePassword()));
                    }
                case "/user/signout":
                    if (user != null) { user.SignedIn = false; user.Token = null; session.User = null; }
                    return UserXml(null);
                case "/assets": return AssetsXml(user);
                case "/asset/use":
                    {
                        var asset = user?.Assets.FirstOrDefault(a => a.Id == Get(q, "AssetId"));
                        if (asset != null) user.Assets.Remove(asset);
                        return Root(asset != null);
                    }
                case "/store/getGoodsPay":
                    {
                        if (!_Goods.TryGetValue(Get(q, "goodskey") ?? "", out var goods)) return Error(30004, "Unknown goods");
                        return $"<PayMethods><Goods><Price>{goods.Price}</Price></Goods><List>" +
                            $"<Pay Icon=\"{BaseUrl}/media/ms.png\" PaymentType=\"S\" PaymentCode=\"microsoft\" PaymentCountry=\"{Esc(Get(q, "Region"))}\"/>" +
                            $"<Pay Icon=\"{BaseUrl}/media/card.png\" PaymentType=\"C\" PaymentCode=\"card\" PaymentCountry=\"{Esc(Get(q, "Region"))}\"/>" +
                            "</List><OtherPayment Id=\"\" Num=\"0\"/></PayMethods>";
                    }
                case "/pay/notify": return PayNotify(q);
                case var back when back.StartsWith("/pay/return/"):
                    if (!_Orders.TryGetValue(back.Substring(12), out var canceled) || canceled.Status != "open") return Outcome(false, "Unknown order");
                    canceled.Status = "canceled";
                    Record("canceled " + canceled.Key);
                    return Outcome(true);
                case "/microsoft/pay":
                    if (!decimal.TryParse(Get(q, "price"), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out var price) || price <= 0)
                        return Error(30005, "Invalid price");
                    Record($"mspay {Get(q, "currencyCode")} {price} {Get(q, "productId")} {Get(q, "productType")} {Get(q, "userId")}");
                    return Outcome(true);
                case "/advert":
                    {
                        if (!_AdUnits.TryGetValue(Get(q, "advertPlaceKey") ?? "", out var unit)) return Error(30006, "Unknown ad unit");
                        return $"<AdUnit AdvertPlaceKey=\"{unit.Id}\" Type=\"{unit.Type}\" Width=\"{unit.Width}\" Height=\"{unit.Height}\" StopFlag=\"0\" RefreshTime=\"30\">" +
                            $"<Ad Id=\"{unit.AdKey}\" Key=\"{unit.AdKey}\" Source=\"{BaseUrl}/media/{unit.Media}\" Method=\"Web\" Link=\"{Esc(BaseUrl + unit.Link)}\" ResourceType=\"{unit.ResourceType}\" VideoTime=\"{unit.VideoTime}\" IsForce=\"0\" MarketStoreUrl=\"\" MarketWebUrl=\"{Esc(BaseUrl + unit.Link)}\"/></AdUnit>";
                    }
                case "/advert/show":
                case "/advert/click":
                    {
                        var unit = _AdUnits.Values.FirstOrDefault(u => u.Id == Get(q, "advertplacekey") && u.AdKey == Get(q, "advertkey"));
                        if (unit == null) return Outcome(false, "Unknown ad");
                        bool click = path.EndsWith("click");
                        Record((click ? "click " : "show ") + unit.AdKey);
                        if (click) Grant(session, 5, "Gold", "Ad clicked: " + unit.AdKey);
                        return Outcome(true);
                    }
                case "/rewards": return RewardsXml(session.DeviceSign = Get(q, "DeviceSign") ?? session.DeviceSign);
                case "/reward/get":
                    {
                        var list = RewardList(session.DeviceSign);
                        var reward = list.FirstOrDefault(r => r.Id == Get(q, "RewardId"));
                        if (reward != null) list.Remove(reward);
                        return Root(reward != null);
                    }
                case "/ad/tasks":
                case "/ad/scantasks":
                    {
                        var done = (Get(q, "lstadvertkey") ?? "").Split(':');
                        return "<Tasks>" + string.Concat(_WallTasks.Where(t => !done.Contains(t.Key)).Select(t => $"<Task Id=\"{t.Key}\" PfnName=\"{t.Value}\"/>")) + "</Tasks>";
                    }
                case "/advert/tasks": return "<Tasks>" + string.Concat(_WallTasks.Select(t => $"<Task AdvertKey=\"{t.Key}\" PfnName=\"{t.Value}\"/>")) + "</Tasks>";
                case "/advert/install":
                    {
                        var done = (Get(q, "lstadvertkey") ?? "").Split(':').Where(_WallTasks.ContainsKey).ToList();
                        foreach (var task in done) Grant(session, 10, "Gold", "Task done: " + task);
                        return Outcome(done.Count > 0, "No known task");
                    }
            }
            return Error(404, "Not Found");
        }

        Session FindSession(string token) => token != null && _Sessions.TryGetValue(token, out var s) ? s : null;

        string Init(string appKey, List<KeyValuePair<string, string>> q)
        {
            var session = new Session { Token = Guid.NewGuid().ToString("N"), AppKey = appKey, DeviceSign = Get(q, "DeviceSign") };
            var cached = _Accounts.FirstOrDefault(a => a.Id == Get(q, "UserId") && a.SignedIn);
            session.User = cached;
            _Sessions[session.Token] = session;
            return $"<Init><Token Id=\"{session.Token}\"/><App Name=\"{Enc("App " + appKey)}\" Version=\"1.0\" AppId=\"{Esc(appKey)}\"/><PlayerLevel>0</PlayerLevel>" +
                UserXml(cached) + $"<Authentication Url=\"{BaseUrl}/page/signin\"/><Payment Currency=\"CNY\" Url=\"{BaseUrl}/page/store\"/>" +
                $"<Promotion Url=\"{BaseUrl}/page/wall\"/>" + AssetsXml(cached) + RewardsXml(session.DeviceSign) + "<Debug>OpenCsd</Debug></Init>";
        }

        /// <summary>The SDK sends a password as the Base64 of its MD5; the backend keeps only that.</summary>
        Account NewAccount(string name, string password)
        {
            var account = new Account { Id = (++_NextId).ToString(), Name = name,
                PasswordHash = password == null ? null : Convert.ToBase64String(MD5.HashData(Encoding.UTF8.GetBytes(password))) };
            _Accounts.Add(account);
            return account;
        }

        string SignIn(Session session, Account account)
        {
            account.SignedIn = true;
            account.Token = Guid.NewGuid().ToString("N");
            session.User = account;
            return UserXml(account);
        }

        static string UserXml(Account user) =>
            $"<User BindPhone=\"{user?.Phone != null}\" BindEmail=\"{user?.Email != null}\" PasswordProtected=\"{user != null}\" Account=\"{Esc(user?.Name)}\"><Id>{user?.Id}</Id><Token>{user?.Token}</Token></User>";

        string AssetsXml(Account user) =>
            "<Assets>" + string.Concat((user?.Assets ?? new List<Asset>()).Select(a =>
                $"<Asset Id=\"{a.Id}\" Comment=\"{Enc(_Goods[a.GoodsKey].Name)}\"><DigitalGoods Name=\"{Enc(_Goods[a.GoodsKey].Name)}\" Tag=\"{Enc(_Goods[a.GoodsKey].Tag)}\" Count=\"{a.Count}\"/></Asset>")) + "</Assets>";

        List<Reward> RewardList(string device)
        {
            device ??= "";
            if (!_Rewards.TryGetValue(device, out var list)) _Rewards[device] = list = new List<Reward>();
            return list;
        }

        string RewardsXml(string device) =>
            "<Rewards>" + string.Concat(RewardList(device).Select(r => $"<Reward Id=\"{r.Id}\" Count=\"{r.Count}\" Content=\"{Enc(r.Content)}\" Comment=\"{Enc(r.Comment)}\"/>")) + "</Rewards>";

        void Grant(Session session, double count, string content, string comment) =>
            RewardList(session.DeviceSign).Add(new Reward { Id = "r" + (++_NextId), Count = count, Content = content, Comment = comment });

        /// <summary>The code is "sent" by writing it to the records and the console, as no phone or mail service is here.</summary>
        bool SendCode(string target)
        {
            if (string.IsNullOrWhiteSpace(target)) return false;
            _Codes[target] = RandomNumberGenerator.GetInt32(100000, 1000000).ToString();
            Record("code " + target + " " + _Codes[target]);
            return true;
        }

        bool CodeHolds(string target, string code) => target != null && _Codes.TryGetValue(target, out var sent) && sent == code && _Codes.Remove(target);

        static string GeneratePassword() => Convert.ToHexString(RandomNumberGenerator.GetBytes(4)).ToLowerInvariant();

        string MSPayOrder(Session session, string goodsKey)
        {
            if (session?.User == null) return Error(10003, "Token disable");
            if (!_Goods.TryGetValue(goodsKey ?? "", out var goods))
                return "<Order><xmlResult>fail</xmlResult><xmlErrorMsg>Unknown goods</xmlErrorMsg><productId/><orderKey/><amount/><currencyCode/><description/><notifyUrl/><returnUrl/><secretKey/></Order>";
            var order = new Order { Key = "o" + (++_NextId), GoodsKey = goods.Key, SecretKey = GeneratePassword(), Status = "open", User = session.User };
            _Orders[order.Key] = order;
            return $"<Order><xmlResult>success</xmlResult><xmlErrorMsg></xmlErrorMsg><productId>{goods.ProductId}</productId><orderKey>{order.Key}</orderKey><amount>{goods.Price}</amount>" +
                $"<currencyCode>CNY</currencyCode><description>{Esc(goods.Name)}</description><notifyUrl>{BaseUrl}/pay/notify</notifyUrl><returnUrl>{BaseUrl}/pay/return/{order.Key}</returnUrl><secretKey>{order.SecretKey}</secretKey></Order>";
        }

        /// <summary>A paid order: its sign is md5("microsoft|amount|currency|transaction|Succeeded|md5(secret)"); the goods become the buyer's asset.</summary>
        string PayNotify(List<KeyValuePair<string, string>> q)
        {
            if (!_Orders.TryGetValue(Get(q, "orderKey") ?? "", out var order) || order.Status != "open") return Outcome(false, "Unknown order");
            string Hex(string s) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
            var expected = Hex($"microsoft|{Get(q, "amount")}|{Get(q, "currencyCode")}|{Get(q, "transactionId")}|Succeeded|{Hex(order.SecretKey)}");
            if (expected != Get(q, "sign")) return Outcome(false, "Signature failure");
            order.Status = "paid";
            order.User.Assets.Add(new Asset { Id = "a" + (++_NextId), GoodsKey = order.GoodsKey, Count = 1 });
            Record("paid " + order.Key);
            return Outcome(true);
        }

        string Page(string path, Session viewer, List<KeyValuePair<string, string>> q)
        {
            var text = new StringBuilder("<html><body><h1>" + Esc(path) + "</h1>");
            text.Append("<p>User: " + Esc(viewer?.User?.Name ?? "(not signed in)") + "</p>");
            if (path == "/page/store")
                foreach (var g in _Goods.Values) text.Append($"<p>{Esc(g.Name)}: {g.Price} CNY</p>");
            if (path == "/page/wall")
                foreach (var t in _WallTasks) text.Append($"<p>Install {Esc(t.Value)}</p>");
            return text.Append("</body></html>").ToString();
        }

        static byte[] Media(string type) => type == "image/png"
            ? Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg==")
            : new byte[16];
    }

    static class Extensions
    {
        public static T With<T>(this T value, Action<T> change) { change(value); return value; }
    }
}
