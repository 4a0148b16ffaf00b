/*
 * Keeps the signed-in user's account details and chosen language in a single shared instance and
 * persists each to its own XML file under an AppData folder on the system drive. Saving writes the
 * plain XML first, and then Encrypt rewrites the file with the root element replaced by an AES
 * EncryptedData element. Reading goes through Decrypt, which restores the element in memory and
 * leaves the file untouched. The password is also Base64-encoded inside the XML. When a file is
 * missing, reading only makes sure the folder exists and leaves the properties unchanged.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

namespace DallaRex.Utils
{
    public class UserInfo
    {
        private string path=pathRoot + "\\1313DAFB-37C5-46A9-A330-B136D03D91B6.oauth";
        private string pathLanguage=pathRoot + "\\91691D88-8B87-4C60-84F2-CD119A02C592.oauth";
        private static UserInfo instance;
        /// <summary>
        /// Built from the systemdrive environment variable, so it is a folder at the root of the
        /// system drive, e.g. C:\AppData, not a per-user profile folder.
        /// </summary>
        private static string pathRoot=System.Environment.GetEnvironmentVariable("systemdrive") + "\\AppData";


        public static UserInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UserInfo();
                }

                return instance;
            }
        }


        //设置phone错误及email错误
        public bool IsSecondLoad { get; set; }

        //键入游戏账号  后出现不完整  用户名 设置 guest
        public bool IsSecondGuest { get; set; }

        //是否密码正确  但手机注册不存在  只允许手机号登录 没有弹出邮箱聊天栏
        public bool IsSecondRegistry { get; set; }

        //为True是邮箱验证码错误
        public bool IsSecondEmail { get; set; }

        //修改语言
        public string ChooseLanguage { get; set; }

        //账号密码手机号邮箱
        public string Account { get; set; }

        public string Password { get; set; }

        public string BindPhone { get; set; }

        public string BindEmail { get; set; }

        public void ReadXml()
        {

            

            if(File.Exists(path))
            {

                // 加载xml文件，只在内存中解密
                XmlDocument xmlDoc = Decrypt(path);

                // 获取根元素节点
                XmlElement xmlElem = (XmlElement)xmlDoc.SelectSingleNode("User");

                Account = xmlElem.GetAttribute("Account");

                // GetAttribute returns an empty string for a missing attribute, which decodes to
                // an empty password; text that is not valid Base64 throws FormatException.
                byte[] passwordBytes = Convert.FromBase64String(xmlElem.GetAttribute("Password"));
                Password = Encoding.UTF8.GetString(passwordBytes);


                BindPhone = xmlElem.GetAttribute("BindPhone");

                BindEmail = xmlElem.GetAttribute("BindEmail");
            }
            else
            {

                //这里应该在删除文件夹时创建文件夹
                if(!File.Exists(pathRoot))
                {
                    // File.Exists is false for a directory, so this is reached on every read of a
                    // missing file; Create leaves an existing directory as it is.
                    DirectoryInfo info = new DirectoryInfo(pathRoot);
                    info.Create();
                }
            }
        }

        public void SaveXml()
        {
            if (File.Exists(path))
            {
                // 删除已经存在的文件
                File.Delete(path);
            }

            //密码base64加密  解密后才是真正密码
            string passwordBase64=string.Empty;
            // A null or empty password is stored as an empty attribute, which ReadXml reads back
            // as an empty string.
            if (!string.IsNullOrEmpty(Password))
            {
                passwordBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(Password));
            }

            XmlDocument doc = new XmlDocument();

            //1.创建XmlDeclaration对象，编写XML声明部分
            XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "utf-8", null);

            //获取根元素
            XmlElement root = doc.DocumentElement;

            //将这个声明对象追加到指定节点的子节点列表的开始处
            doc.InsertBefore(dec, root);

            //创建子节点
            XmlElement userElement = doc.CreateElement("User");

            userElement.SetAttribute("Account", Account);

            userElement.SetAttribute("Password", passwordBase64);

            userElement.SetAttribute("BindPhone", BindPhone);

            userElement.SetAttribute("BindEmail", BindEmail);


            // The User element becomes the document root, which is the element Encrypt later
            // replaces as a whole.
            doc.AppendChild(userElement);

            // 创建此文本对象参数是xml的文档名.xml
            doc.Save(path);
            // Encrypt reloads the file from disk, so the document has to be saved before this
            // call.
            Encrypt(path);
        }

        //修改语言
        public void ReadLanguageXml()
        {

            if (File.Exists(pathLanguage))
            {

                // 加载xml文件，只在内存中解密
                XmlDocument xmlDoc = Decrypt(pathLanguage);

                // 获取根元素节点
                XmlElement xmlElem = (XmlElement)xmlDoc.SelectSingleNode("Language");

                ChooseLanguage = xmlElem.GetAttribute("ChooseLanguage");

            }
            else
            {

                //这里应该在删除文件夹时创建文件夹
                if (!File.Exists(pathRoot))
                {
                    DirectoryInfo info = new DirectoryInfo(pathRoot);
                    info.Create();
                }
            }
        }

        public void SaveLanguageXml()
        {
            if (File.Exists(pathLanguage))
            {
                // 删除已经存在的文件
                File.Delete(pathLanguage);
            }

            XmlDocument doc = new XmlDocument();

            //1.创建XmlDeclaration对象，编写XML声明部分
            XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "utf-8", null);

            //获取根元素
            XmlElement root = doc.DocumentElement;

            //将这个声明对象追加到指定节点的子节点列表的开始处
            doc.InsertBefore(dec, root);

            //创建子节点
            XmlElement languageElement = doc.CreateElement("Language");

            languageElement.SetAttribute("ChooseLanguage", ChooseLanguage);

        

            doc.AppendChild(languageElement);

            // 创建此文本对象参数是xml的文档名.xml
            doc.Save(pathLanguage);
            Encrypt(pathLanguage);
        }

        //解密，返回解密后的文档，文件不变
        public XmlDocument Decrypt(string filename)
        {
            // 创建XmlDocument对象
            XmlDocument doc = new XmlDocument();
            doc.Load(filename);

            // 找到数据节点
            XmlElement element = doc.GetElementsByTagName("EncryptedData")[0] as XmlElement;
            // A file with no EncryptedData element is returned as loaded, so a plain XML file is
            // read the same way.
            if (element == null)
                return doc;
            EncryptedData encryptedData = new EncryptedData();
            encryptedData.LoadXml(element);//EncryptedData类用于对数据进行加密，支持对元素、元素内容和数据流进行加密和解密。

            EncryptedXml encryptedXml = new EncryptedXml();

            RijndaelManaged managedAlg = new RijndaelManaged();
            // Encoding the 16-character literal as UTF-16 gives 32 bytes, so the key is 256 bits
            // and matches the AES-256 method that Encrypt writes.
            byte[] key = Encoding.Unicode.GetBytes("1111111111111111");
            managedAlg.Key = key;

            // No IV is set here: EncryptedXml.DecryptData reads it from the start of the cipher
            // value, where EncryptData placed it.
            byte[] decrypted = encryptedXml.DecryptData(encryptedData, managedAlg);

            //解密后的数据替换原有的数据节点
            encryptedXml.ReplaceData(element, decrypted);

            // ReplaceData swaps the EncryptedData element for the decrypted XML, so the caller
            // finds the original root element in the returned document.
            return doc;
        }

        //加密
        public void Encrypt(string filename)
        {
            // 创建XmlDocument对象
            XmlDocument doc = new XmlDocument();
            // Works on the file rather than on a document in memory: it loads the file, encrypts
            // the root element and saves back under the same name.
            doc.Load(filename);

            // 创建密钥
            RijndaelManaged managedAlg = new RijndaelManaged();
            byte[] key = Encoding.Unicode.GetBytes("1111111111111111");
            managedAlg.Key = key;

            // 得到根元素的名称
            string elementName = doc.DocumentElement.Name;

            // 得到元素
            XmlElement subtree = doc.GetElementsByTagName(elementName)[0] as XmlElement;


            //创建EncryptedXml对象
            EncryptedXml encryptedxml = new EncryptedXml();


            //使用指定的密钥加密XmlElement元素。
            byte[] encryptedBytes = encryptedxml.EncryptData(subtree, managedAlg, false);

            //创建EncryptedData类。EncryptedData类用于对数据进行加密，支持对元素、元素内容和数据流进行加密和解密。
            EncryptedData encryptedData = new EncryptedData();
            // This element type, together with passing false for content-only, means the whole
            // root element, tag included, is encrypted and then replaced.
            encryptedData.Type = EncryptedXml.XmlEncElementUrl;//获取加密数据的标识符。


            //获取EncryptionMethodUrl属性值。此属性用于获取加密信息的统一资源标识符 (URI)。
            string encryptionMethod = null;


            //获取对称加密算法的密钥长度（以位为单位）。
            if (managedAlg != null)
            {
                // Setting a 32-byte key sets KeySize to 256, so the AES-256 URI is chosen here.
                switch (managedAlg.KeySize)
                {
                    case 128:
                        encryptionMethod = EncryptedXml.XmlEncAES128Url;
                        break;
                    case 192:
                        encryptionMethod = EncryptedXml.XmlEncAES192Url;
                        break;
                    case 256:
                        encryptionMethod = EncryptedXml.XmlEncAES256Url;
                        break;
                }
            }


            encryptedData.EncryptionMethod = new EncryptionMethod(encryptionMethod);
            encryptedData.CipherData.CipherValue = encryptedBytes;

            // 使用EncryptedData替换XmlElement
            EncryptedXml.ReplaceElement(subtree, encryptedData, false);

            // The saved file holds the XML declaration and the EncryptedData element in place of
            // the root.
            doc.Save(filename);
        }
    }
}
