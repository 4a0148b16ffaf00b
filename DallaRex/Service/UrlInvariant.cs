/*
 * Builds every server address from one host value. Each property concatenates the host with a
 * fixed path each time it is read. Some templates carry placeholders such as {TOKEN} that callers
 * replace with string.Replace before sending; others are plain paths whose arguments come from
 * HttpRequestData. Because Replace is case-sensitive, callers must match each placeholder's exact
 * spelling.
 */
namespace DallaRex.Service
{
    class UrlInvariant
    {
        /// <summary>
        /// Read once, when the class is first used, from the GamePlatformHost app setting; the
        /// fixed address is used only when the setting is absent. Every path below starts with a
        /// slash, so a configured host ending in a slash yields a double slash.
        /// </summary>
        private static string Host = System.Configuration.ConfigurationManager.AppSettings["GamePlatformHost"] ?? "https://api.game-platform.example";

		internal static string InitUrl
		{
			get { return Host + "/init"; }
		}

		internal static string InitMarketingUrl
		{
			get { return Host + "/initmarketing"; }
		}

		internal static string InitCIDUrl
		{
			get { return Host + "/initcid"; }
		}

        internal static string SignInUrl
        {
            get { return Host + "/user/signin"; }
        }

        internal static string LoginUrl
        {
            get { return Host + "/web/indexh4/{TOKEN}"; }
        }

        internal static string ForgotUrl
        {
            get
            {
                // This placeholder is spelled {Token}, not {TOKEN}, so substitution must use that
                // exact casing.
                return Host + "/user/module/{Token}?action=retrieve";
            }
        }

        internal static string PaymentUrl
        {
            get
            {
                // Four placeholders must each be replaced. The flag parameter is fixed in the
                // template, so it is sent whatever the callers substitute.
                return Host + "/store/getGoodsPay?goodskey={GOODSKEY}&region={REGION}&language={LANGUAGE}&token={TOKEN}&flag=4";
            }
        }

		/// <summary>
		/// 获取游客账号
		/// </summary>
		internal static string GetNewAccount
		{
			get
			{
				return $"{Host}" + "/user/getNewAccount";
			}
		}

        internal static string InitPushUrl
        {
            get
            {
                // Both the token and the push URI are placeholders; a URI substituted here ends up
                // inside a query string.
                return Host + "/initpush?token={TOKEN}&pushuri={PUSHURI}";
            }
        }
        /// <summary>
        /// 获取成就
        /// </summary>
        internal static string ScdUrl
        {
            get
            {
                return Host + "/csd/index?token={TOKEN}";
            }
        }
        /// <summary>
        /// 广告大图
        /// </summary>
        internal static string AdvertUrl
        {
            get
            {
                return Host + "/advert/";
            }
        }
        /// <summary>
        /// 每日推广任务
        /// </summary>
        internal static string LoadAdvertUrl
        {
            get
            {
                return Host + "/ad1_1/index";
            }
        }

        internal static string ShowAdvertUrl
        {
            get
            {
                return Host + "/ad1_1/show";
            }
        }

        internal static string InstallAdvertUrl
        {
            get
            {
                return Host + "/ad1_1/click";
            }
        }

        internal static string AdvertTaskUrl
        {
            get
            {
                return Host + "/ad1_1/tasks";
            }
        }

        internal static string InstallUrl
        {
            get
            {
                return Host + "/ad1_1/install";
            }
        }

        internal static string ExitAdvertUrl
        {
            get
            {
                return Host + "/ad1_1/backscreen";
            }
        }
        /// <summary>
        /// 广告小图
        /// </summary>
        internal static string AdvertClickUrl
        {
            get
            {
                // Five placeholders must be filled, including an exit advert URL and a signature,
                // before this address is usable.
                return Host + "/advert/click?advertplacekey={ADVERTPLACEKEY}&advertkey={ADVERTKEY}&exitadurl={EXITADURL}&token={TOKEN}&sign={SIGN}";
            }
        }

        internal static string SetLanUrl
        {
            get
            {
                return Host + "/initlanguage_1_1";
            }
        }
        /// <summary>
        /// 修改密码
        /// </summary>
        internal static string ForgetpwdUrl
        {
            get
            {
                return Host + "/sso/forgetpwd";
            }
        }

        internal static string PersonUrl
        {
            get { return Host + "/uc/index?token={TOKEN}"; }
        }

        internal static string BindEmailUrl
        {
            get { return Host + "/user/bindEmailSaveSDK"; }
        }

        internal static string SendEmailUrl
        {
            get { return Host + "/user/sendIdentiEmail/bindEmailSave"; }
        }

        internal static string BindTelUrl
        {
            get { return Host + "/user/bindTelSDK"; }
        }

        internal static string SendTelUrl
        {
            get { return Host + "/user/sendIdentiCode/bind"; }
        }

        internal static string PhoneCodeUrl
        {
            get { return Host + "/user/getcode"; }
        }

        internal static string PhoneLoginUrl
        {
            get { return Host + "/user/phonesignup"; }
        }

        internal static string RegistryUrl
        {
            get { return Host + "/user/normalsignup"; }
        }

        /// <summary>
        /// 获取 天天 支付Token
        /// </summary>
        internal static string GoodsPayUrl
        {
            // Ends with a slash, unlike the other path-only addresses.
            get { return Host + "/store/getGoodsPay/"; }
        }

		/// <summary>
		/// 获取 microsoft 支付Token
		/// </summary>
		internal static string GoodsPayMsUrl
		{
            get { return Host+"/store"; }
		}

		/// <summary>
		/// 开启或关闭个性化
		/// </summary>
		internal static string PrivacyUrl
		{
			get { return Host + "/privacy/user?appkey={APPKEY}&token={TOKEN}"; }
		}

		/// <summary>
		/// 资产查询
		/// </summary>
		internal static string AssetsUrl
        {
            get
            {
                return Host + "/assets";
            }
        }

        /// <summary>
        /// 可消耗道具确认
        /// </summary>
        internal static string AssetIdUrl
        {
            get
            {
                return Host + "/asset/use";
            }
        }

        internal static string RatingUrl
        {
            get { return Host + "/user/ratingReview"; }
        }

        internal static string IsRatingUrl
        {
            get { return Host + "/user/isRatingReview"; }
        }

        internal static string IfAntiUrl
        {
            get { return Host + "/user/certificationstatus"; }
        }

        internal static string AntiUrl
        {
            get { return Host + "/user/certification"; }
        }

        /// <summary>
        /// 刷新Token过期时间
        /// </summary>
        internal static string RefreshUrl
        {
            // The token is a path segment, not a query argument. InitService.RefreshSessionAsync
            // fills it with Replace on {TOKEN}.
            get { return Host + "/refresh/{TOKEN}"; }
        }

		/// <summary>
		/// 获取 microsoft 支付验证token
		/// </summary>
		internal static string MsPayVerifyGetToken
		{
			get { return Host + "/pay/microsoft/getaccesstoken/{TOKEN}"; }
		}

		/// <summary>
		/// microsoft 支付验证
		/// </summary>
		internal static string MsPayVerify
		{
			// PaymentService.MsPayVerifyAsync replaces {TOKEN} in this path and sends the order
			// key, store id secret and access token as arguments.
			get { return Host + "/pay/microsoft/verify/{TOKEN}"; }
		}
    }
}
