using DallaRex.Controls;
using DallaRex.Service;
using DallaRex.UI;
using DallaRex.Xml;
using Microsoft.Web.WebView2.WinForms;
using Stubs.Server;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace DallaRex.Tests
{
    public class AdTests
    {
        [Fact]
        public void ImagePlaceOverFormIsPlacedShownClickedAndClosed()
        {
            Platform.OnUiThread(async () =>
            {
                await Platform.SetupAsync();
                int seen = RequestCount();
                string clicked = null, closed = null;
                AdvertManager.ClickAdvertEvents += (s, e) => clicked = e;
                AdvertManager.CloseAdvertEvents += (s, e) => closed = e;
                Form game = new Form { ClientSize = new Size(800, 600) };
                game.Show();

                await AdvertManager.ShowAdvert(game, new AdvertClientInfo { advertplaceKey = "image" });

                UCAdView view = game.Controls.OfType<UCAdView>().Single();
                Assert.Equal(new Point(200, 150), view.Location); // popup (type 1) 400x300, centred
                await Platform.Until(() => Sent(seen, "/ad1_1/show?advertplacekey=image&advertkey=image1"));

                try
                {
                    Click(view, "pictureBox1");
                }
                catch (TargetInvocationException e) when (e.InnerException is Win32Exception)
                {
                    // The landing page goes to the desktop's URL opener, which this machine lacks.
                }
                await Platform.Until(() => clicked != null);
                Assert.True(Sent(seen, "/ad1_1/click?advertplacekey=image&advertkey=image1"));
                Assert.Contains("\"AdvertKey\":\"image1\"", clicked);

                Click(view, "picClose");
                Assert.Empty(game.Controls.OfType<UCAdView>());
                Assert.Contains("\"advertplaceKey\":\"image\",\"AdvertKey\":\"image1\"", closed);
            });
        }

        [Fact]
        public void WebPlaceOverFormCountsTheAnsweredPageAndItsClickedLink()
        {
            Platform.OnUiThread(async () =>
            {
                await Platform.SetupAsync();
                int seen = RequestCount();
                string clicked = null;
                AdvertManager.ClickAdvertEvents += (s, e) => clicked = e;
                Form game = new Form { ClientSize = new Size(800, 600) };
                game.Show();

                await AdvertManager.ShowAdvert(game, new AdvertClientInfo { advertplaceKey = "web" });

                UCAdView view = game.Controls.OfType<UCAdView>().Single();
                WebView2 page = view.Controls.OfType<WebView2>().Single();
                Assert.True(page.Visible);
                await Platform.Until(() => Sent(seen, "/ad1_1/show?advertplacekey=web&advertkey=web1"));

                page.CoreWebView2.ClickLink(PlatformServer.Url + "/page/landing-web1");
                await Platform.Until(() => clicked != null);
                Assert.True(Sent(seen, "/ad1_1/click?advertplacekey=web&advertkey=web1"));
                Assert.Contains("\"AdvertKey\":\"web1\"", clicked);

                // The landing page opens in its own window on its own thread; the user closes it there.
                FrmMDI popup = null;
                await Platform.Until(() => (popup = AdFormShow.Instance.frmMdi2) != null && popup.Visible);
                Assert.IsType<FormBaduAd>(popup.MdiChildren.Single());
                popup.Invoke(new Action(popup.Dispose));
                await Platform.Until(() => popup.IsDisposed);
            });
        }

        [Fact]
        public void ImagePlaceWithoutControlOpensInAdHostForm()
        {
            Platform.OnUiThread(async () =>
            {
                await Platform.SetupAsync();
                int seen = RequestCount();
                string closed = null;
                AdvertManager.CloseAdvertEvents += (s, e) => closed = e;

                Task drive = DriveHostFormAsync(seen);
                await AdvertManager.ShowAdvert(null, new AdvertClientInfo { advertplaceKey = "image" });
                await drive;

                Assert.Null(AdFormShow.Instance.frmMdi);
                Assert.Contains("\"advertplaceKey\":\"image\",\"AdvertKey\":\"image1\"", closed);
            });
        }

        private static async Task DriveHostFormAsync(int seen)
        {
            await Platform.Until(() => AdFormShow.Instance.frmMdi != null && AdFormShow.Instance.frmMdi.MdiChildren.Any(f => f.Name == "FormAd_ZALRANEX" && f.Visible));
            Form host = AdFormShow.Instance.frmMdi.MdiChildren.Single();
            await Platform.Until(() => Sent(seen, "/ad1_1/show?advertplacekey=image&advertkey=image1"));
            Click(host.Controls.OfType<UCAdView>().Single(), "picClose");
        }

        [Fact]
        public async Task ExitAdUrlIsReported()
        {
            await Platform.SetupAsync();
            int seen = RequestCount();

            string url = await AdvertManager.GetExitAdvertUrl("image");

            Assert.Equal(PlatformServer.Url + "/page/landing-image1?cid=ad-image:image1:res-image1", url);
            Assert.True(Sent(seen, "/ad1_1/backscreen?advertplacekey=image&advertkey=image1&advertresourceid=res-image1"));
        }

        [Fact]
        public async Task AdTaskReportsInstalledApp()
        {
            await Platform.SetupAsync();
            int seen = RequestCount();
            string packages = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Packages");
            bool hadPackages = Directory.Exists(packages);
            string app = Directory.CreateDirectory(Path.Combine(packages, "Example.image1_8wekyb3d8bbwe")).FullName;
            try
            {
                await AdvertService.AdvertTaskAsync();
                await Platform.Until(() => Sent(seen, "/ad1_1/install?appkeys=app-image&"));
            }
            finally
            {
                Directory.Delete(hadPackages ? app : packages, true);
            }
        }

        [Fact]
        public void UnknownPlaceShowsNothing()
        {
            Platform.OnUiThread(async () =>
            {
                await Platform.SetupAsync();
                Form game = new Form();
                game.Show();
                var info = new AdvertClientInfo { advertplaceKey = "no-such-place" };

                await AdvertManager.ShowAdvert(game, info);
                await AdvertManager.ShowAdvert(null, info);

                Assert.Empty(game.Controls.OfType<UCAdView>());
                Assert.Null(AdFormShow.Instance.frmMdi);
            });
        }

        private static int RequestCount()
        {
            return Platform.Requests().Length;
        }

        private static bool Sent(int from, string prefix)
        {
            return Platform.Requests().Skip(from).Any(r => r.StartsWith(prefix));
        }

        /// <summary>A user's click on the view's part of that name.</summary>
        private static void Click(Control view, string name)
        {
            Control part = view.Controls.Find(name, true).Single();
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(part, new object[] { EventArgs.Empty });
        }
    }
}
