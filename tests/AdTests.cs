/*
 * Drives the advert flow end to end: each UI test runs its body through Platform.OnUiThread after
 * Platform.SetupAsync, shows an advert place on a plain Form or in the advert host form, then
 * checks the requests counted by Platform.Requests and the payloads of AdvertManager's static
 * click and close events. Every test notes how many requests were already recorded (RequestCount)
 * and Sent looks only past that offset, so requests from earlier steps or tests cannot satisfy a
 * check. Clicks are raised by calling the protected OnClick through reflection. Sends that happen
 * asynchronously after a view appears are waited on with Platform.Until, and a short fixed delay
 * precedes each check that something was not sent.
 */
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
                // Requests before this index belong to setup or earlier tests; Sent(seen, ...)
                // ignores them.
                int seen = RequestCount();
                string clicked = null, closed = null;
                AdvertManager.ClickAdvertEvents += (s, e) => clicked = e;
                AdvertManager.CloseAdvertEvents += (s, e) => closed = e;
                Form game = new Form { ClientSize = new Size(800, 600) };
                game.Show();

                await AdvertManager.ShowAdvert(game, new AdvertClientInfo { advertplaceKey = "image" });

                UCAdView view = game.Controls.OfType<UCAdView>().Single();
                // The game's client area is 800x600, so a 400x300 popup centred sits at
                // ((800-400)/2, (600-300)/2) = (200, 150).
                Assert.Equal(new Point(200, 150), view.Location); // popup (type 1) 400x300, centred
                // The show request is sent after the view appears, so it is polled for rather than
                // asserted at once.
                await Platform.Until(() => Sent(seen, "/ad1_1/show?advertplacekey=image&advertkey=image1"));

                // Click calls OnClick through reflection, so an exception from the click handler
                // arrives wrapped in TargetInvocationException; only a Win32Exception inside is
                // tolerated, and any other failure still fails the test.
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
                // The event payload is text, checked here by substring, so these assertions depend
                // on the exact key spelling and quoting.
                Assert.Contains("\"AdvertKey\":\"image1\"", clicked);

                Click(view, "picClose");
                // Closing removes the view from the game form; the close payload must hold the
                // place key directly followed by the advert key.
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
                // Navigating the same page again must not add a second show request.
                await NavigatingAgainCountsNoView(page, seen);

                // Following the landing link from inside the page is what counts as the advert
                // click.
                page.CoreWebView2.ClickLink(PlatformServer.Url + "/page/landing-web1");
                await Platform.Until(() => clicked != null);
                Assert.True(Sent(seen, "/ad1_1/click?advertplacekey=web&advertkey=web1"));
                Assert.Contains("\"AdvertKey\":\"web1\"", clicked);

                // The landing page opens in its own window on its own thread; the user closes it there.
                FrmMDI popup = null;
                // frmMdi2 is set from the popup's own thread, so it is polled, and the assignment
                // inside the predicate keeps the popup for the lines below.
                await Platform.Until(() => (popup = AdFormShow.Instance.frmMdi2) != null && popup.Visible);
                Assert.IsType<FormBaduAd>(popup.MdiChildren.Single());
                // The popup belongs to another thread, so Dispose is marshalled there with Invoke,
                // and disposal is awaited before the test ends.
                popup.Invoke(new Action(popup.Dispose));
                await Platform.Until(() => popup.IsDisposed);
            });
        }

        [Fact]
        public void WebViewNavigatingAgainCountsOneView()
        {
            Platform.OnUiThread(async () =>
            {
                await Platform.SetupAsync();
                int seen = RequestCount();
                Advertplace place = await AdvertService.loadAdvert("web", false);
                Form game = new Form { ClientSize = new Size(800, 600) };
                game.Show();
                // Built directly from the loaded place, bypassing AdvertManager, with the first
                // advert and index 0.
                UCWebView2Url view = new UCWebView2Url(game, place, place.Advert1, 0, new AdvertClientInfo());
                game.Controls.Add(view);
                await Platform.Until(() => Sent(seen, "/ad1_1/show?advertplacekey=web&advertkey=web1"));
                await NavigatingAgainCountsNoView(view.Controls.OfType<WebView2>().Single(), seen);
            });
        }

        // The page navigates by itself (a redirect) while the refresh counts: one view, one refresh.
        private static async Task NavigatingAgainCountsNoView(WebView2 page, int seen)
        {
            // Set by the handler once the repeated navigation finishes, so the count below is
            // taken after it.
            bool completed = false;
            page.NavigationCompleted += (s, e) => completed = true;
            page.CoreWebView2.Navigate(PlatformServer.Url + "/page/web1");
            await Platform.Until(() => completed);
            // Gives a late, wrongly sent show request 300 ms to arrive before counting.
            await Task.Delay(300);
            // Exactly one show request for web1 since seen: the one from first display. A repeated
            // navigation that counted again would make two.
            Assert.Single(Platform.Requests().Skip(seen), r => r.StartsWith("/ad1_1/show?advertplacekey=web&advertkey=web1"));
        }

        [Fact]
        public void SplashViewsCountDownOnTheUiThreadThenOfferTheSkip()
        {
            // The cross-thread check is a process-wide static, so its old value is kept and
            // restored in finally for other tests.
            bool check = Control.CheckForIllegalCrossThreadCalls;
            Platform.OnUiThread(async () =>
            {
                await Platform.SetupAsync();
                // With the check on, a label changed off the UI thread throws.
                Control.CheckForIllegalCrossThreadCalls = true;
                try
                {
                    Form game = new Form { ClientSize = new Size(1000, 700) };
                    game.Show();
                    await AdvertManager.ShowAdvert(game, new AdvertClientInfo { advertplaceKey = "video" });
                    // The place's other views, as a game may put them on itself.
                    Advertplace place = await AdvertService.loadAdvert("video", false);
                    UCVideoEx videoEx = new UCVideoEx(game, place, place.Advert1, 0, new AdvertClientInfo());
                    // The single UCAdView added by ShowAdvert plus four views built by hand give
                    // the 5 views asserted below.
                    Control[] views = game.Controls.OfType<UCAdView>().Concat(new Control[]
                    {
                        new UCUrl(game, place, place.Advert1, 0) { Visible = true },
                        new UCVideo(game, place, place.Advert1, 0),
                        videoEx,
                        new UCWebView2Url(game, place, place.Advert1, 0, new AdvertClientInfo())
                    }).ToArray();
                    game.Controls.AddRange(views);
                    // Mono raises Load from the constructor's CreateGraphics, before UCVideoEx
                    // listens; Windows raises it here, once the view is on a shown window.
                    typeof(UserControl).GetMethod("OnLoad", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(videoEx, new object[] { EventArgs.Empty });
                    Assert.Equal(5, views.Length);

                    // Waits up to 15000 ms for every view to hide its countdown and show a skip
                    // label. Find searches nested children, and Single needs exactly one countdown
                    // label per view.
                    await Platform.Until(() => views.All(v => !v.Controls.Find("lblCountDown", true).Single().Visible && SkipLabel(v) != null), 15000);
                    // Still on, so nothing turned the check off to get past a cross-thread throw.
                    Assert.True(Control.CheckForIllegalCrossThreadCalls);

                    // Sizes are taken before closing so the resize below can be compared against
                    // them.
                    Size[] sizes = views.Select(v => v.Size).ToArray();
                    foreach (Control view in views)
                    {
                        Click(view, SkipLabel(view).Name);
                    }
                    // Each skip click removed its own view, leaving the game form empty.
                    Assert.Empty(game.Controls);
                    // Closed views no longer follow the game window.
                    game.ClientSize = new Size(800, 600);
                    Assert.Equal(sizes, views.Select(v => v.Size).ToArray());
                }
                finally
                {
                    Control.CheckForIllegalCrossThreadCalls = check;
                }
            });
        }

        private static Control SkipLabel(Control view)
        {
            // The English or the Chinese skip label, whichever is visible; null while neither is,
            // which the wait above treats as not ready.
            return view.Controls.Find("lblSkipEng", true).Concat(view.Controls.Find("lblSkipChina", true)).FirstOrDefault(l => l.Visible);
        }

        [Fact]
        public void VideoViewClosedInTheAdFormClosesTheForm()
        {
            Platform.OnUiThread(async () =>
            {
                await Platform.SetupAsync();
                string closed = null;
                AdvertManager.CloseAdvertEvents += (s, e) => closed = e;
                Advertplace place = await AdvertService.loadAdvert("image", false);
                // The form is given this name, and closing the view in it is expected to dispose
                // the whole form, not only remove the view.
                Form adForm = new Form { Name = "FormAd_MGSDK", ClientSize = new Size(800, 600) };
                UCVideoEx view = new UCVideoEx(adForm, place, place.Advert1, 0, new AdvertClientInfo());
                adForm.Controls.Add(view);
                adForm.Show();

                Click(view, "picClose");
                Assert.True(adForm.IsDisposed);
                Assert.Contains("\"AdvertKey\":\"image1\"", closed);
            });
        }

        [Fact]
        public void ImageThatFailsToLoadCountsNoView()
        {
            Platform.OnUiThread(async () =>
            {
                await Platform.SetupAsync();
                int seen = RequestCount();
                Advertplace place = await AdvertService.loadAdvert("image", false);
                // Points the advert at a path the test server does not have, so the PictureBox
                // load fails.
                place.Advert1.Source = PlatformServer.Url + "/no-such-image.png";
                Form game = new Form { ClientSize = new Size(800, 600) };
                game.Show();
                UCAdView view = new UCAdView(game, place, place.Advert1, 0, new AdvertClientInfo());
                bool loaded = false;
                ((PictureBox)view.Controls.Find("pictureBox1", true).Single()).LoadCompleted += (s, e) => loaded = e.Error != null;
                game.Controls.Add(view);

                await Platform.Until(() => loaded);
                await Task.Delay(300);
                // No show request may have gone out for the image place with any advert key, since
                // the prefix stops before advertkey.
                Assert.False(Sent(seen, "/ad1_1/show?advertplacekey=image"));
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

                // Started before ShowAdvert so its wait for the host form is already pending while
                // ShowAdvert runs; awaiting it afterwards rethrows any failure in it.
                Task drive = DriveHostFormAsync(seen);
                await AdvertManager.ShowAdvert(null, new AdvertClientInfo { advertplaceKey = "image" });
                await drive;

                // Closing the only advert also clears the host form reference.
                Assert.Null(AdFormShow.Instance.frmMdi);
                Assert.Contains("\"advertplaceKey\":\"image\",\"AdvertKey\":\"image1\"", closed);
            });
        }

        private static async Task DriveHostFormAsync(int seen)
        {
            // Waits both for the host form and for its child named FormAd_ZALRANEX to be shown.
            await Platform.Until(() => AdFormShow.Instance.frmMdi != null && AdFormShow.Instance.frmMdi.MdiChildren.Any(f => f.Name == "FormAd_ZALRANEX" && f.Visible));
            // Single fails if the host holds more than one child form.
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

            // The cid is ad-{place}:{advert}:{resource}, so place image, advert image1 and
            // resource res-image1 give ?cid=ad-image:image1:res-image1 after the landing page.
            Assert.Equal(PlatformServer.Url + "/page/landing-image1?cid=ad-image:image1:res-image1", url);
            Assert.True(Sent(seen, "/ad1_1/backscreen?advertplacekey=image&advertkey=image1&advertresourceid=res-image1"));

            // An advert that names neither a link nor a store page.
            Advert bare = new Advert { Method = 1, AdvertKey = "a1", AdvertResourceId = "r1" };
            // With neither a link nor a store page, only the query remains: place p1, key a1 and
            // resource r1 give ?cid=ad-p1:a1:r1.
            Assert.Equal("?cid=ad-p1:a1:r1", bare.getUrl("p1"));
        }

        [Fact]
        public async Task AdTaskReportsInstalledApp()
        {
            await Platform.SetupAsync();
            int seen = RequestCount();
            string packages = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Packages");
            bool hadPackages = Directory.Exists(packages);
            // A folder under Packages named after the app stands as its installed package for the
            // advert task to find.
            string app = Directory.CreateDirectory(Path.Combine(packages, "Example.image1_8wekyb3d8bbwe")).FullName;
            try
            {
                await AdvertService.AdvertTaskAsync();
                // Expected: the install report lists app-image followed by an ampersand.
                await Platform.Until(() => Sent(seen, "/ad1_1/install?appkeys=app-image&"));
            }
            finally
            {
                // If Packages already existed, only the app folder is removed; otherwise the whole
                // Packages folder this test created is removed.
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
                // An unknown key is tried both over a game form and with no form, which would use
                // the host form.
                await AdvertManager.ShowAdvert(null, info);

                Assert.Empty(game.Controls.OfType<UCAdView>());
                // Neither path opened the host form.
                Assert.Null(AdFormShow.Instance.frmMdi);
            });
        }

        private static int RequestCount()
        {
            return Platform.Requests().Length;
        }

        private static bool Sent(int from, string prefix)
        {
            // Matches by prefix, so further query parameters after the checked part are allowed.
            return Platform.Requests().Skip(from).Any(r => r.StartsWith(prefix));
        }

        /// <summary>A user's click on the view's part of that name.</summary>
        private static void Click(Control view, string name)
        {
            // Searches nested controls; Single fails unless exactly one part has that name.
            Control part = view.Controls.Find(name, true).Single();
            // OnClick is protected, so it is invoked through reflection and raises Click without
            // any mouse message; exceptions thrown by handlers come back wrapped in
            // TargetInvocationException.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(part, new object[] { EventArgs.Empty });
        }
    }
}
