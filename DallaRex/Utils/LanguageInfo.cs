/*
 * Holds the user-interface strings for one language in public static fields. GetLanguage reads
 * every item element of the language XML file into a dictionary that maps its key attribute to the
 * attribute named by the language code. It then copies the needed keys into the fields, so a later
 * call replaces the set. IntLanguage picks the code: a saved choice from UserInfo if there is one,
 * otherwise a match on ApplicationManager.Language, with en as the default.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace DallaRex.Utils
{
    public class LanguageInfo
    {
        /// <summary>
        /// In the shown code GetLanguage sets these fields, and they are null until it has run.
        /// Each holds the text for the dictionary key of the same name.
        /// </summary>
        public static string init;
        public static string zh;
        public static string en;
        public static string de;
        public static string fr;
        public static string it;
        public static string ru;

        /// <summary>
        /// Numbers missing from this series, such as 004 or 008, have no field and are never read,
        /// even if the file defines them.
        /// </summary>
        public static string NoticeInfo001;
        public static string NoticeInfo002;
        public static string NoticeInfo003;
        public static string NoticeInfo005;
        public static string NoticeInfo006;
        public static string NoticeInfo007;
        public static string NoticeInfo009;
        public static string NoticeInfo010;
        public static string NoticeInfo011;
        public static string NoticeInfo012;
        public static string NoticeInfo013;
        public static string NoticeInfo015;
        public static string NoticeInfo016;
        public static string NoticeInfo017;
        public static string NoticeInfo018;
        public static string NoticeInfo019;
        public static string NoticeInfo020;
        public static string NoticeInfo021;
        public static string NoticeInfo022;
        public static string NoticeInfo023;
        public static string NoticeInfo024;
        public static string NoticeInfo025;

        public static string UserName;
        public static string Password;
        public static string ForgetPw;
        public static string Login;
        public static string Visitor;
        public static string GUClause;

        public static string RegisterPassword;
        public static string RegisterSignIn;
        public static string SignUp;
        public static string SignUpClause;
        public static string UserAgreement;

        public static string GuAccount;
        public static string GuPassword;
        public static string SignInSwitch;

        public static string BDGoodsInfoguide1;
        public static string BDGoodsInfoguide2;

        public static string NormalLogin;
        public static string SwitchAccount;

        public static string EnterGame;

        public static string BESLogin;
        public static string GetCode;
        public static string BEInputEmail;
        public static string BEMobile;
        public static string BEInputCode;
        public static string BindNotice;
        public static string BindEmail;
        public static string BindPhon;
        public static string OrBindTips;
        public static string OtherLogin;
        public static string SignInMobile;

        public static string BEClause;

        public static string PersonalCenter;

        public static string Anti_addition_title;

        public static string CertTipsTextBlock;
        public static string CertRealNameLeftTextBlock;
        public static string CertRealNameTextBlock;

        public static string CardType_MainlandIdCard;
        public static string CardType_CardIdNum;
        public static string CertCardIdTextBlock;

        public static string ChoseCardIdType;
        public static string CertSubmitButton;

        public static string CardType_MainlandIdCard_error;
        public static string Card_error;

        public static string Confirm;

        public static string Card_IsMinority1;
        public static string Card_IsMinority2;
        public static string Card_IsMinority3;

        public static void GetLanguage(string LanguageCode)
        {
            // The file is resolved in the program's folder (the application base, which a test
            // host points at the tests' folder). A missing or malformed file makes Load throw,
            // and no field changes.
            var path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"resource\Multi-Language.xml");
            XmlDocument xd = new XmlDocument();
            xd.Load(path);
            // GetElementsByTagName searches the whole document, so item elements at any depth are
            // collected.
            XmlNodeList list = xd.GetElementsByTagName("item");
            Dictionary<string, string> infoDic = new Dictionary<string, string>();
            // The node list holds elements only, so the XmlElement cast in the loop holds for
            // every entry.
            foreach (XmlElement element in list)
            {
                // GetAttribute returns an empty string when an element lacks the language
                // attribute, so an unknown code yields empty texts rather than an error. A
                // repeated key, including two items with no key attribute, makes Add throw before
                // any field is touched.
                infoDic.Add(element.GetAttribute("key"), element.GetAttribute(LanguageCode));
            }
            // Each lookup throws KeyNotFoundException if the file lacks that key. Fields assigned
            // before the missing key keep their new values, and those after it keep their previous
            // ones.
            init = infoDic["init"];
            zh = infoDic["zh"];
            en = infoDic["en"];
            de = infoDic["de"];
            fr = infoDic["fr"];
            it = infoDic["it"];
            ru = infoDic["ru"];
            NoticeInfo001 = infoDic["NoticeInfo001"];
            NoticeInfo002 = infoDic["NoticeInfo002"];
            NoticeInfo003 = infoDic["NoticeInfo003"];
            NoticeInfo005 = infoDic["NoticeInfo005"];
            NoticeInfo006 = infoDic["NoticeInfo006"];
            NoticeInfo007 = infoDic["NoticeInfo007"];
            NoticeInfo009 = infoDic["NoticeInfo009"];
            NoticeInfo010 = infoDic["NoticeInfo010"];
            NoticeInfo011 = infoDic["NoticeInfo011"];
            NoticeInfo012 = infoDic["NoticeInfo012"];
            NoticeInfo013 = infoDic["NoticeInfo013"];
            NoticeInfo015 = infoDic["NoticeInfo015"];
            NoticeInfo016 = infoDic["NoticeInfo016"];
            NoticeInfo017 = infoDic["NoticeInfo017"];
            NoticeInfo018 = infoDic["NoticeInfo018"];
            NoticeInfo019 = infoDic["NoticeInfo019"];
            NoticeInfo020 = infoDic["NoticeInfo020"];
            NoticeInfo021 = infoDic["NoticeInfo021"];
            NoticeInfo022 = infoDic["NoticeInfo022"];
            NoticeInfo023 = infoDic["NoticeInfo023"];
            NoticeInfo024 = infoDic["NoticeInfo024"];
            NoticeInfo025 = infoDic["NoticeInfo025"];
            UserName = infoDic["UserName"];
            Password = infoDic["Password"];
            ForgetPw = infoDic["ForgetPw"];
            Login = infoDic["Login"];
            Visitor = infoDic["Visitor"];
            GUClause = infoDic["GUClause"];
            RegisterPassword = infoDic["RegisterPassword"];
            RegisterSignIn = infoDic["RegisterSignIn"];
            SignUp = infoDic["SignUp"];
            SignUpClause = infoDic["SignUpClause"];
            UserAgreement = infoDic["UserAgreement"];
            GuAccount = infoDic["GuAccount"];
            GuPassword = infoDic["GuPassword"];
            SignInSwitch = infoDic["SignInSwitch"];
            BDGoodsInfoguide1 = infoDic["BDGoodsInfoguide1"];
            BDGoodsInfoguide2 = infoDic["BDGoodsInfoguide2"];
            NormalLogin = infoDic["NormalLogin"];
            SwitchAccount = infoDic["SwitchAccount"];
            BESLogin = infoDic["BESLogin"];
            GetCode = infoDic["GetCode"];
            BEInputEmail = infoDic["BEInputEmail"];
            BEMobile = infoDic["BEMobile"];
            BEInputCode = infoDic["BEInputCode"];
            BindNotice = infoDic["BindNotice"];
            BindEmail = infoDic["BindEmail"];
            BindPhon = infoDic["BindPhon"];
            OrBindTips = infoDic["OrBindTips"];
            EnterGame = infoDic["EnterGame"];
            OtherLogin = infoDic["OtherLogin"];
            SignInMobile = infoDic["SignInMobile"];
            BEClause = infoDic["BEClause"];
            PersonalCenter = infoDic["PersonalCenter"];

            Anti_addition_title = infoDic["Anti_addition_title"];

            CertTipsTextBlock = infoDic["CertTipsTextBlock"];
            CertRealNameLeftTextBlock = infoDic["CertRealNameLeftTextBlock"];
            CertRealNameTextBlock = infoDic["CertRealNameTextBlock"];
            CardType_MainlandIdCard = infoDic["CardType_MainlandIdCard"];
            CardType_CardIdNum = infoDic["CardType_CardIdNum"];
            CertCardIdTextBlock = infoDic["CertCardIdTextBlock"];
            ChoseCardIdType = infoDic["ChoseCardIdType"];
            CertSubmitButton = infoDic["CertSubmitButton"];

            CardType_MainlandIdCard_error = infoDic["CardType_MainlandIdCard_error"];
            Card_error = infoDic["Card_error"];
            Confirm = infoDic["Confirm"];

            Card_IsMinority1 = infoDic["Card_IsMinority1"];
            Card_IsMinority2 = infoDic["Card_IsMinority2"];
            Card_IsMinority3 = infoDic["Card_IsMinority3"];
        }


        /// <summary>
        /// Only picks a code and loads no text; the fields change only once GetLanguage is called
        /// with it.
        /// </summary>
        public static string IntLanguage()
        {
            // Called first so that ChooseLanguage is read only after ReadLanguageXml has run.
            UserInfo.Instance.ReadLanguageXml();
            var langCode = "";
            // A null and an empty saved choice both count as no choice.
            if (string.IsNullOrEmpty(UserInfo.Instance.ChooseLanguage))
            {
                // Substring checks in a fixed order, where the first match wins: "zh-CN" gives zh
                // and "fr-FR" gives fr. A value containing both "en" and "de" resolves to en, and
                // a value matching none falls through to en.
                if (ApplicationManager.Language.Contains("zh"))
                {
                    langCode = "zh";
                }
                else if (ApplicationManager.Language.Contains("en"))
                {
                    langCode = "en";
                }
                else if (ApplicationManager.Language.Contains("de"))
                {
                    langCode = "de";
                }
                else if (ApplicationManager.Language.Contains("fr"))
                {
                    langCode = "fr";
                }
                else if (ApplicationManager.Language.Contains("it"))
                {
                    langCode = "it";
                }
                else if (ApplicationManager.Language.Contains("ru"))
                {
                    langCode = "ru";
                }
                else
                {
                    langCode = "en";
                }
            }
            else
            {
                // A saved choice is returned as stored, without checking it against the six codes,
                // so GetLanguage given it would read whatever attribute it names.
                langCode = UserInfo.Instance.ChooseLanguage;
            }
            return langCode;
        }
    }
}
