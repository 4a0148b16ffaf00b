/*
 * Tests of the SDK against the local server that PlatformServer runs: setup and its events, how
 * HTTP errors reach the caller, sign-in, assets, rating state and device ids. Most tests share
 * static state on ApplicationManager, PaymentManager and EventManager. They can do this safely
 * because the assembly turns off test parallelization, so no two tests touch that state at once.
 * Each test that adds a handler to a static event removes it in a finally block, so no later test
 * sees it.
 */
using DallaRex.Interface;
using DallaRex.Result;
using DallaRex.Tools;
using DallaRex.Tools.Http;
using Stubs.Server;
using System;
using System.Net.Http;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace DallaRex.Tests
{
    public class PlatformTests
    {
        [Fact]
        public async Task SetupRaisesInitEventsSetsTrialAndPushUri()
        {
            // Platform.Start has an empty body, but calling it runs Platform's static constructor.
            // That starts the server on port 18765 and writes the registry value. This test calls
            // Platform.Start rather than Platform.SetupAsync because it has to watch SetupAsync
            // raise its events itself.
            Platform.Start();
            var init = new TaskCompletionSource<InitResult>();
            var second = new TaskCompletionSource<string>();
            var push = new TaskCompletionSource<PushUriResult>();
            // TrySetResult ignores a second raise of an event, where SetResult would throw on one.
            EventHandler<InitResult> onInit = (s, e) => init.TrySetResult(e);
            EventHandler<string> onSecond = (s, e) => second.TrySetResult(e);
            EventHandler<PushUriResult> onPush = (s, e) => push.TrySetResult(e);
            ApplicationManager.InitCompleteEvents += onInit;
            ApplicationManager.SecondInitCompleteEvents += onSecond;
            ApplicationManager.PushUriEvents += onPush;
            try
            {
                // The first two asserts below check the events synchronously, so SetupAsync must
                // have raised both of them before its task completes.
                await ApplicationManager.SetupAsync(Platform.AppKey);
                // Set up once the call returns: both init events have come.
                Assert.True(init.Task.IsCompleted);
                Assert.True(second.Task.IsCompleted);
                InitResult result = await init.Task;
                Assert.True(result.IsCompleted);
                Assert.Equal(0, result.ErrorCode);
                Assert.False(string.IsNullOrEmpty(result.Token));
                // The token the event carries must be the same one ApplicationManager stored.
                Assert.Equal(ApplicationManager.Token, result.Token);
                Assert.Equal("success", await second.Task);
                Assert.True(ApplicationManager.isTrial());

                string pushUri = ApplicationManager.GetPushUri();
                Assert.False(string.IsNullOrEmpty(pushUri));
                Assert.Equal(pushUri, (await push.Task).UriResult);
                await ApplicationManager.InitPush();
                // The request log is polled for up to 20 seconds. Each entry is unescaped first,
                // because the push URI is sent escaped inside the query string. The entry must
                // start as an initpush request and end with the exact push URI.
                await Platform.Until(() => Platform.Requests().Any(r => r.StartsWith("/initpush?") && Uri.UnescapeDataString(r).EndsWith("&pushuri=" + pushUri)));
            }
            finally
            {
                ApplicationManager.InitCompleteEvents -= onInit;
                ApplicationManager.SecondInitCompleteEvents -= onSecond;
                ApplicationManager.PushUriEvents -= onPush;
            }
        }

        [Fact]
        public async Task FailedRequestReachesTheCallerAsItsOwnError()
        {
            Platform.Start();
            // This path is expected to fail on the server. Both readers must throw
            // HttpRequestException to the caller instead of returning a value.
            HttpRequestData missing = new HttpRequestData(PlatformServer.Url + "/no-such-path");
            await Assert.ThrowsAsync<HttpRequestException>(() => HttpXmlRequest.GetResponseAsync(missing));
            await Assert.ThrowsAsync<HttpRequestException>(() => HttpXmlRequest.GetLanguageAsync(missing));
        }

        [Fact]
        public async Task SignInAcceptsOnlyTheRegisteredPassword()
        {
            await Platform.SetupAsync();
            // Eight hex characters from a new GUID give each run an account name not used before,
            // so the registration is expected to succeed.
            string account = "player" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Assert.Equal(1, (await ILogin.RegistryAsync(account, "right-pass")).IsComplete);
            // Clearing UserId means the isLogin check after the wrong password starts with no user
            // set.
            ApplicationManager.UserId = null;

            Assert.Equal("fail", (await ILogin.SignInAsync(account, "wrong-pass")).Result);
            Assert.False(ApplicationManager.isLogin());

            var signIn = await ILogin.SignInAsync(account, "right-pass");
            Assert.Equal("success", signIn.Result);
            Assert.Equal(signIn.UserId, ApplicationManager.UserId);
        }

        [Fact]
        public async Task AssetsAreListedConsumedAndAnnounced()
        {
            await Platform.SetupAsync();
            AssetsList before = await IPay.UseAssetsAsync();
            Assert.NotEmpty(before.Assets);
            string id = before.Assets[0].Id;

            Assert.True(await PaymentManager.ReportFulfillmentAsync(id));
            // Reporting the same id a second time must return false: a consumed asset can be
            // fulfilled only once.
            Assert.False(await PaymentManager.ReportFulfillmentAsync(id));
            AssetsList after = await IPay.UseAssetsAsync();
            Assert.DoesNotContain(after.Assets, a => a.Id == id);

            AssetsChangedEventArgs changed = null;
            EventHandler<AssetsChangedEventArgs> onChanged = (s, e) => changed = e;
            EventManager.Instance.AssetsChanged += onChanged;
            try
            {
                // The known list is set first. The AssetsChanged event raised by the update must
                // then carry the same ids, in the same order.
                PaymentManager.AssetsList = after;
                await PaymentManager.UpdateAssetsAsync(0);
            }
            finally
            {
                EventManager.Instance.AssetsChanged -= onChanged;
            }
            Assert.Equal(after.Assets.Select(a => a.Id), changed.Assets.Select(a => a.Id));
        }

        [Fact]
        public async Task RatingReviewIsReportedBeforeAndAfterTheStoreDialog()
        {
            await Platform.SetupAsync();
            // A fresh GUID in the user id means the server holds no rating for this user, so the
            // first check returns false with a state that begins "0,".
            ApplicationManager.UserId = "rater-" + Guid.NewGuid().ToString("N");
            string rating = null, isRating = null;
            EventHandler<string> onRating = (s, e) => rating = e;
            EventHandler<string> onIsRating = (s, e) => isRating = e;
            ApplicationManager.RatingEvents += onRating;
            ApplicationManager.IsRatingEvents += onIsRating;
            try
            {
                Assert.False(await ApplicationManager.IsRatingReview());
                Assert.StartsWith("0,", isRating);

                await ApplicationManager.ShowRatingReview();
                Assert.Equal("1", rating);

                Assert.True(await ApplicationManager.IsRatingReview());
                Assert.StartsWith("1,", isRating);
            }
            finally
            {
                ApplicationManager.RatingEvents -= onRating;
                ApplicationManager.IsRatingEvents -= onIsRating;
            }
        }

        [Fact]
        public void DeviceIdsComeFromThisMachine()
        {
            // An unpackaged process has no Store campaign id.
            Assert.Equal("", ApplicationManager.GetCid());
            string advertisingId = ApplicationManager.GetAdvertisingId();
            Assert.True(Guid.TryParse(advertisingId, out _));
            // Two calls must return the same GUID, so the id stays stable within the process.
            Assert.Equal(advertisingId, ApplicationManager.GetAdvertisingId());
        }
    }
}
