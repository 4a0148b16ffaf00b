/*
 * Builds the row of third-party login buttons from the server reply already stored in
 * HttpXmlRequest.response and reacts to clicks on them. GetThirdWay parses the reply, fills the
 * shared ways and picBoxWay lists in the same order, adds one 50 by 50 picture box per entry to
 * the given control and loads each icon from its URL. pictureBoxClick finds the clicked box's
 * entry by index through those lists, closes the form holding the box and opens either the email
 * form or a web login form inside UI.FormShow.frmMdi.
 */
using DallaRex.Tools;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace DallaRex.Utils{

    public class ThirdLogin
    {
        private class ThirdLoginWay
        {
            public string Id { get; set; }
            public string Width { get; set; }
            public string Height { get; set; }
            public string Icon { get; set; }
        }

        private class LoginWaysResponse
        {
            public string Message { get; set; }
            public string Code { get; set; }
            public List<DataItem> Data { get; set; }
        }

        public class DataItem
        {
            public string Used { get; set; }
            public string Name { get; set; }
            public string Sort { get; set; }
            public string Id { get; set; }
            public string Icon { get; set; }
            public string Height { get; set; }
            public string Width { get; set; }
        }

        //第三方可用登录方式
        static List<ThirdLoginWay> ways;

        /// <summary>
        /// Both the click lookup and the layout rely on ways and picBoxWay holding wayCount entries
        /// each, at matching indexes.
        /// </summary>
        static int wayCount;

        static List<PictureBox> picBoxWay;

        //获取多平台登录方式
        public static void GetThirdWay(Control control)
        {
            string jsonStr = HttpXmlRequest.response;
            LoginWaysResponse waysResponse = JsonConvert.DeserializeObject<LoginWaysResponse>(jsonStr);
            wayCount = waysResponse.Data.Count;
            // With no entries the method returns before touching the lists, so any buttons from an
            // earlier call stay as they were.
            if (wayCount == 0)
                return;

            picBoxWay = new List<PictureBox>(wayCount);
            // Boxes are 50 wide with 30 between them, centred in the control; e.g. width 400 and 3
            // entries give (400 - 150 - 60) / 2 = 95, so boxes sit at X 95, 175 and 255.
            int startX = (control.Width-wayCount*50-(wayCount-1)*30)/2;
            ways = new List<ThirdLoginWay>();
            for (int i = 0; i < wayCount; i++)
            {
                ThirdLoginWay way = new ThirdLoginWay();
                string wayId =waysResponse.Data[i].Id;


                // Only the part before the first underscore is kept as the id, e.g. abc_2 becomes
                // abc.
                if(wayId.Contains("_")){
                wayId = wayId.Substring(0, wayId.IndexOf("_"));
                 way.Id = wayId;

                }
                else
                {
                     way.Id = waysResponse.Data[i].Id;
                }

                way.Width = waysResponse.Data[i].Width;
                way.Height = waysResponse.Data[i].Height;
                way.Icon = waysResponse.Data[i].Icon;
                ways.Add(way);
                PictureBox pic = new PictureBox()
                { Visible=true,Name="pic"+i,Size= new Size(50, 50), Location = new Point(startX + (80 * i), 20) ,SizeMode=PictureBoxSizeMode.StretchImage};
                picBoxWay.Add(pic);
                control.Controls.Add(pic);
                pic.Click += new EventHandler(pictureBoxClick);

                // Invoke waits for the delegate to finish, so i still refers to this iteration and
                // each icon is downloaded before the next box is built.
                pic.Invoke((MethodInvoker)delegate
                {
                    GetImage(ways[i].Icon, out Image image);
                    picBoxWay[i].Image = image;
                });
            }
        }

        private static void PictureBox_Paint(object sender, PaintEventArgs e)
        {
            // 使 PictureBox 控件无效而需要重绘
            (sender as PictureBox).Invalidate();
        }

        //第三方登录点击
        static void pictureBoxClick(object sender, EventArgs e)
        {          
            string id = "";
            PictureBox currBox = sender as PictureBox;
            for (int i = 0; i < wayCount; i++)
            {
                // Box names are pic plus the index, so the name match recovers the index into
                // ways; with no match id stays empty.
                if (picBoxWay[i].Name == currBox.Name)
                    id = ways[i].Id;
            }
            currBox.FindForm().Close();//点击应关闭登录页面
            //手机    一键注册登录
            if (id == "Phone")
            {
               new UI.FrmEmail(false, true, string.Empty, string.Empty) { MdiParent = UI.FormShow.frmMdi }.Show();//邮箱聊天栏
            }
            else
            {
                string currUrl = "https://api.gamehub.example/thirdlogin/index?flag=1&tag=" + id + "&token=" + ApplicationManager.Token;
                ErrorLog.ErrorInfo("ThirdTag=" + id);
                new UI.FrmThirdLogin(currUrl) { MdiParent = UI.FormShow.frmMdi }.Show();

            }

        }


        //根据网址获取图片
        private static void GetImage(string url, out Image image)
        {
            using (Stream input = HttpWebRequest.Create(url).GetResponse().GetResponseStream())
            {
                // The image reads its stream for as long as it lives, so it gets a copy that
                // stays open.
                MemoryStream copy = new MemoryStream();
                input.CopyTo(copy);
                image = Image.FromStream(copy);
            }
        }




    }
}
