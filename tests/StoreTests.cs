/*
 * Tests of the store, payment and community windows and the Microsoft Store purchase path. Window
 * tests run their bodies through Platform.OnUiThread. Before calling the method that opens a
 * window, a body starts CloseWhenOpen, which polls Application.OpenForms while the UI thread pumps
 * messages, then checks the window and closes it. That close lets the opening call return.
 * MsPayAsync waits for both the payment result and the pay-window close. Tests that set
 * StoreContext.PurchaseStatus to Succeeded set it back to NotPurchased in finally, because the
 * other tests expect that default.
 */
using DallaRex.Interface;
using DallaRex.Result;
using DallaRex.UI;
using JalviTo.Module;
using Newtonsoft.Json;
using Stubs.Server;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Windows.Services.Store;
using Xunit;

namespace DallaRex.Tests
{
    public class StoreTests
    {
        [Fact]
        public void StoreJsonOpensPayWindowOfTheGoodsAndClosingItIsReported()
        {
            Platform.OnUiThread(async () =>
            {
                await Platform.SetupAsync();
                bool closed = false;
                EventHandler onClose = (s, e) => closed = true;
                ApplicationManager.PayWindowCloseEvents += onClose;
                try
                {
                    // The URL is compared exactly, so the order of its query parameters matters as
                    // well as their values.
                    string url = PlatformServer.Url + "/store/getGoodsPay?goodskey=gem60&region=" + ApplicationManager.Region
                        + "&language=" + ApplicationManager.Language + "&token=" + ApplicationManager.Token + "&flag=4";
                    // CloseWhenOpen finds no window on its first check and returns at its first
                    // delay. OpenMgStore then runs, and the polling continues through the messages
                    // pumped while the window is open.
                    Task drive = CloseWhenOpen<FrmPay>(pay => Assert.Equal(url, pay.WebUrl));
                    ApplicationManager.OpenMgStore("{\"goodsKey\":\"gem60\",\"comment\":\"c1\",\"callback\":\"cb1\"}");
                    await drive;
                }
                finally
                {
                    ApplicationManager.PayWindowCloseEvents -= onClose;
                }
                Assert.True(closed);
                // Once the pay window is closed, FormShow.frmMdi must be null again.
                Assert.Null(FormShow.frmMdi);
            });
        }

        [Fact]
        public async Task MsPayUnpaidNotifiesTheStatusAndReportsUnpaid()
        {
            // The purchase status is left at NotPurchased, so this purchase ends unpaid:
            // IsComplete is 0 and Result is null.
            PayResult result = await MsPayAsync("{\"goodsKey\":\"gem60\",\"comment\":\"c2\",\"callback\":\"cb2\",\"isOnlyMsPay\":\"1\"}", null);

            Assert.Equal(0, result.IsComplete);
            Assert.Null(result.Result);
            // The notify request must start with this result's order key and carry the
            // NotPurchased status among its parameters.
            Assert.Contains(Platform.Requests(), r => r.StartsWith("/store/notify?orderKey=" + result.OrderKey + "&") && r.Contains("&status=NotPurchased&"));
        }

        [Fact]
        public async Task LowerPlayerLevelPaysInTheStoreAndFetchesTheNewAsset()
        {
            await Platform.SetupAsync();
            int level = ApplicationManager.PlayerLevel;
            // The player level is saved and set to 5, above the 3 the JSON carries. The finally
            // block restores it.
            ApplicationManager.PlayerLevel = 5;
            StoreContext.PurchaseStatus = StorePurchaseStatus.Succeeded;
            List<AssetsInfo> assets = null;
            EventHandler<AssetsChangedEventArgs> onAssets = (s, e) => assets = e.Assets;
            EventManager.Instance.AssetsChanged += onAssets;
            PayResult result;
            try
            {
                // The extra condition also waits for the AssetsChanged event, so the asset check
                // below does not run before the asset list arrives.
                result = await MsPayAsync("{\"goodsKey\":\"gem300\",\"comment\":\"c3\",\"callback\":\"cb3\",\"playerLevel\":3}", () => assets != null);
            }
            finally
            {
                EventManager.Instance.AssetsChanged -= onAssets;
                StoreContext.PurchaseStatus = StorePurchaseStatus.NotPurchased;
                ApplicationManager.PlayerLevel = level;
            }

            Assert.Equal(1, result.IsComplete);
            Assert.Equal("success", result.Result);
            Assert.Equal("gem300", result.GoodsKey);
            // The server adds the asset only for a notify whose sign it accepts.
            Assert.Contains(assets, a => a.Comment == result.OrderKey && a.DigitalGoods.Tag == "gem300");
        }

        [Fact]
        public void JalviToPurchaseCallsFailureThenSuccess()
        {
            PayModule.isNeedDebug = false;
            Platform.OnUiThread(async () =>
            {
                await Platform.SetupAsync();
                // The comma-joined fields carry the same goods key, callback and comment values
                // the JSON uses in other tests, followed by the token.
                string data = "gem60,cb4,c4," + ApplicationManager.Token;
                string failed = null, paid = null;
                async Task Buy()
                {
                    // The order message box GetOrderInfo shows is closed as a player would.
                    Task box = CloseWhenOpen<Form>(f => { }, f => f.GetType().Assembly == typeof(Form).Assembly);
                    // The first callback receives the success text and the second the failure
                    // text.
                    PayModule.OpenMsPay(data, r => paid = r, r => failed = r);
                    await box;
                }

                await Buy();
                // The first Buy runs with the default NotPurchased status, so only the failure
                // callback can fire.
                await Platform.Until(() => failed != null);
                Assert.Equal("result:NotPurchased", failed);

                StoreContext.PurchaseStatus = StorePurchaseStatus.Succeeded;
                try
                {
                    await Buy();
                    await Platform.Until(() => paid != null);
                }
                finally
                {
                    StoreContext.PurchaseStatus = StorePurchaseStatus.NotPurchased;
                }
                Assert.Contains("IsComplete=1", paid);
                // The order key is taken from the success text. \w+ stops at the first character
                // that is not a letter, digit or underscore.
                string order = Regex.Match(paid, "OrderKey=(\\w+)").Groups[1].Value;
                // An asset whose comment is this order key shows that the server recorded the
                // purchase.
                Assert.Contains((await IPay.UseAssetsAsync()).Assets, a => a.Comment == order);
            });
        }

        [Fact]
        public void StorePageOpensWithTheToken()
        {
            Platform.OnUiThread(async () =>
            {
                await Platform.SetupAsync();
                Task drive = CloseWhenOpen<FrmWeb>(web => Assert.EndsWith("/store/" + ApplicationManager.Token, web.WebUrl));
                ApplicationManager.OpenMgStore();
                await drive;
            });
        }

        [Fact]
        public void BubbleIsShownToALoggedInUserAndOpensTheCommunity()
        {
            Platform.OnUiThread(async () =>
            {
                await Platform.SetupAsync();
                string user = ApplicationManager.UserId;
                // A shown 600x400 form stands as the game window that the bubble is added to as a
                // control.
                Form game = new Form { Size = new Size(600, 400) };
                game.Show();
                try
                {
                    ApplicationManager.UserId = null;
                    ApplicationManager.ShowBubble(game);
                    // With no user id set, ShowBubble adds no bubble.
                    Assert.Empty(game.Controls.OfType<ucBubble1>());

                    ApplicationManager.UserId = "10001";
                    ApplicationManager.ShowBubble(game);
                    ucBubble1 bubble = game.Controls.OfType<ucBubble1>().Single();
                    // The bubble sits at the left edge, centred vertically on the form's outer
                    // height. For example, a 400-pixel form and a 100-pixel bubble give y = (400 -
                    // 100) / 2 = 150.
                    Assert.Equal(new Point(0, (game.Height - bubble.Height) / 2), bubble.Location);

                    Task drive = CloseWhenOpen<FrmCommunity>(c => Assert.Equal(PlatformServer.Url + "/csd/index?token=" + ApplicationManager.Token, c.WebUrl));
                    // Clicking the bubble's single button must open the community window with the
                    // token in its URL.
                    bubble.Controls.OfType<Button>().Single().PerformClick();
                    await drive;
                }
                finally
                {
                    ApplicationManager.UserId = user;
                }
            });
        }

        [Fact]
        public void ScdOpensTheCommunityDialogInTheGivenSize()
        {
            Platform.OnUiThread(async () =>
            {
                await Platform.SetupAsync();
                string user = ApplicationManager.UserId;
                ApplicationManager.UserId = "10001";
                try
                {
                    Task drive = CloseWhenOpen<FrmUI>(ui =>
                    {
                        Assert.Equal(new Size(800, 600), ui.Size);
                        Assert.Equal("SCD", ui.FormType);
                        Assert.EndsWith("/csd/index?token=" + ApplicationManager.Token, ui.WebUrl);
                    });
                    // The "800x600" argument must give an 800 by 600 window of type "SCD".
                    new ExchangeManager().OpenMgScd("800x600");
                    await drive;
                }
                finally
                {
                    ApplicationManager.UserId = user;
                }
            });
        }

        [Fact]
        public async Task StoreMessageThatIsNotJsonThrowsAndOpensNothing()
        {
            await Platform.SetupAsync();
            // The request count taken here lets the test check that the failed call sent nothing.
            int sent = Platform.Requests().Length;

            // ThrowsAny also accepts subclasses of JsonException, such as a reader exception
            // raised on malformed input.
            Assert.ThrowsAny<JsonException>(() => ApplicationManager.OpenMgStore("goodsKey=gem60"));

            Assert.Null(FormShow.frmMdi);
            Assert.Equal(sent, Platform.Requests().Length);
        }

        /// <summary>Starts a Microsoft Store purchase through OpenMgStore(json) and waits for its result.</summary>
        private static async Task<PayResult> MsPayAsync(string json, Func<bool> alsoWaitFor)
        {
            await Platform.SetupAsync();
            PayResult result = null;
            bool closed = false;
            EventHandler<PayResult> onPaid = (s, r) => result = r;
            EventHandler onClose = (s, e) => closed = true;
            ApplicationManager.PaymentCompleteEvents += onPaid;
            ApplicationManager.PayWindowCloseEvents += onClose;
            try
            {
                ApplicationManager.OpenMgStore(json);
                // The result event and the close event can come in either order. Both must have
                // come, and the extra condition must hold if one is given.
                await Platform.Until(() => result != null && closed && (alsoWaitFor == null || alsoWaitFor()));
            }
            finally
            {
                ApplicationManager.PaymentCompleteEvents -= onPaid;
                ApplicationManager.PayWindowCloseEvents -= onClose;
            }
            return result;
        }

        /// <summary>On the UI thread: waits for a shown window of type T, checks it and closes it.</summary>
        private static async Task CloseWhenOpen<T>(Action<T> check, Func<T, bool> match = null) where T : Form
        {
            T form = null;
            try
            {
                // The assignment inside the condition keeps the last match. A match must be
                // visible, and an MDI child also needs a visible parent, so the check sees a
                // window that is really on screen.
                await Platform.Until(() => (form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (match == null || match(f)))) != null
                    && (form.MdiParent == null || form.MdiParent.Visible));
                check(form);
            }
            finally
            {
                // Closing it (or every window, when it never showed) ends the modal call driven.
                foreach (Form f in form != null ? new Form[] { form } : Application.OpenForms.Cast<Form>().ToArray())
                {
                    // If the window never appeared, every open window is closed instead, so a
                    // modal call still returns and the test can fail on the timeout rather than
                    // hang.
                    f.Close();
                }
            }
        }
    }
}
