/*
 * Runs one Microsoft Store purchase for a goods key and reports the outcome to the payment
 * service, then raises completion events for the rest of the program. OpenMsPay gets an order from
 * the service and picks the Store product id. It buys through StoreContext and, when the order is
 * marked for it, verifies the purchase on the server with up to six attempts. After a confirmed
 * purchase it reloads the shared static AssetsList and raises the assets-changed event. Whatever
 * happens, it finishes by firing the pay-complete event, closing the pay window and firing the
 * window-close event, in that order.
 */
using DallaRex.Interface;
using DallaRex.UI;
using DallaRex.Utils;
using DallaRex.Xml;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Windows.Data.Json;
using Windows.Services.Store;
using static DallaRex.Interface.IPay;

namespace DallaRex
{
    public class PaymentManager
    {
        public string GoodsKey { get; set; }
        private string CallbackId { get; set; }
        private string Comment { get; set; }
        private string PaymentUrl { get; set; }
        /// <summary>
        /// Static, so shared by every instance; it is replaced after each confirmed purchase and
        /// read by FireAssetsChangedEvent.
        /// </summary>
        public static Result.AssetsList AssetsList { get; set; }

        /// <summary>
        /// Hands the id to IPay.AssetIdAsync and returns its flag unchanged.
        /// </summary>
        public static async Task<bool> ReportFulfillmentAsync(string id)
        {
            return await IPay.AssetIdAsync(id);
        }

        /// <summary>
        /// Does nothing while AssetsList is null; an exception from a handler is logged and then
        /// rethrown to the caller.
        /// </summary>
        internal static void FireAssetsChangedEvent(int eventType)
        {
            if (AssetsList != null)
            {
                try
                {
                    EventManager.Instance.DoAssetsChanged(new AssetsChangedEventArgs(AssetsList.Assets, eventType));
                }
                catch (Exception e)
                {
                    ErrorLog.ErrorInfo(e, "1.DoAssetsChanged异常");
                    throw e;
                }
            }
        }

        /// <summary>
        /// Has no await, so it raises the event synchronously and returns an already completed
        /// task.
        /// </summary>
        public static async Task UpdateAssetsAsync(int eventType)
        {
            FireAssetsChangedEvent(eventType);
        }



        public PaymentManager(string GoodsKey, string CallbackId, string Comment)
        {
            this.GoodsKey = GoodsKey;
            this.CallbackId = CallbackId;
            this.Comment = Comment;

        }
        /// <summary>
        /// Expects exactly three comma-separated parts, such as "g1,c7,note"; any other count, for
        /// example a comment that itself contains a comma, leaves all three properties null.
        /// </summary>
        public PaymentManager(string para)
        {
            string[] list = para.Split(',');
            if (list.Length == 3)
            {
                GoodsKey = list[0];
                CallbackId = list[1];
                Comment = list[2];
            }
        }

        /// <summary>
        /// async void, so callers cannot await it and learn the outcome only through the events
        /// raised at the end.
        /// </summary>
        public async void OpenMsPay()
        {
            MicrosoftPay mspay = new MicrosoftPay();
            DeviceInfo di = new DeviceInfo();
            try
            {
                #region Load Store Console
                var storeContext = StoreContext.GetDefault();



                IInitializeWithWindow initWindow = (IInitializeWithWindow)(object)storeContext;
                // A desktop process must bind StoreContext to an owner window before Store
                // purchase UI can appear, so the current process's main window handle is used.
                IntPtr hWnd = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
                ((IInitializeWithWindow)storeContext).Initialize(hWnd);


                #endregion

                // mspay stays the fresh MicrosoftPay created above if this call throws, and that
                // empty object is what the closing events report.
                mspay = await Service.PaymentService.MsPayAsync(ApplicationManager.StoreUri, this.GoodsKey, this.Comment, this.CallbackId);
                
                mspay.Comment = this.Comment;
                mspay.CallbackId = this.CallbackId;
                mspay.GoodsKey = this.GoodsKey;
                try
                {
                    string productId = "";

                    string parseMsAppId = di.Msappid;
                    // MsGoodsKeyJson maps app ids to product ids: with {"appA":"prodX"} and
                    // Msappid "appA" the product is "prodX". A missing key, a parse error or a
                    // blank field falls back to mspay.ProductId.
                    if (!string.IsNullOrWhiteSpace(mspay.MsGoodsKeyJson) && !string.IsNullOrWhiteSpace(parseMsAppId))
                    {
                        try
                        {
                            JsonObject obj = JsonObject.Parse(mspay.MsGoodsKeyJson);
                            if (obj.ContainsKey(parseMsAppId))
                            {
                                productId = obj[parseMsAppId].GetString();
                            }
                        }
                        catch (Exception ex)
                        {
                            productId = mspay.ProductId;
                        }
                    }
                    if (productId == "")
                    {
                        productId = mspay.ProductId;
                    }
                    ErrorLog.ErrorDebug("productId=" + productId + " msAppId=" + parseMsAppId + " OrderKey=" + mspay.OrderKey + "");



                    // Only an order with IsComplete 1 starts a purchase; otherwise nothing is sent
                    // to the service and control goes straight to the closing events.
                    if (mspay.IsComplete == 1)
                    {
                        #region 消费传递参数初始化
                        var purchaseProperties = new StorePurchaseProperties();
                        // Tags the Store purchase with the service's order key as DevOfferId.
                        purchaseProperties.ExtendedJsonData = "{\"DevOfferId\": \"" + mspay.OrderKey + "\" }";
                        #endregion

                        #region 购买
                        StorePurchaseResult result = await storeContext.RequestPurchaseAsync(productId, purchaseProperties);
                        if (result.ExtendedError != null)
                        {
                            ErrorLog.ErrorInfo(result.ExtendedError, "msStoreResultError");

                            // The catch below tells the server, and the pay window closes.
                            throw result.ExtendedError;
                        }

                        string status = result.Status.ToString();
                        ErrorLog.ErrorDebug("status=" + status);
                        // A consumable already owned must be reported as fulfilled before it can
                        // be bought again, so one unit is consumed under a new tracking id and the
                        // purchase is requested a second time.
                        if (status.Equals("AlreadyPurchased"))
                        {
                            #region 消费
                            Guid u = Guid.NewGuid();

                            await storeContext.ReportConsumableFulfillmentAsync(productId, 1, u);
                            #endregion
                            result = await storeContext.RequestPurchaseAsync(productId, purchaseProperties);


                            status = result.Status.ToString();
                            ErrorLog.ErrorDebug("statusAP=" + status);
                            if (result.ExtendedError != null)
                            {
                                ErrorLog.ErrorInfo(result.ExtendedError, "msStoreResultError2");

                                throw result.ExtendedError;
                            }
                        }
                        // An empty app id passes this Contains test, since every string contains
                        // the empty string, and then gets ErrorCode -2 below without any server
                        // call.
                        if (!string.IsNullOrEmpty(mspay.MsAppKeyVerify) && mspay.MsAppKeyVerify.Contains(parseMsAppId))
                        {
                            #region 调用已消费接口
                            Result.MsPayVerifyResult mspvr;
                            if (string.IsNullOrWhiteSpace(parseMsAppId))
                            {
                                mspvr = new Result.MsPayVerifyResult { ErrorCode = -2 };
                            }
                            else
                            {

                                mspvr = await MsPayVerifyWithAzureAdAsync(parseMsAppId, mspay.OrderKey, storeContext);

                                // Gives up to five more attempts 200 ms apart, six calls in all.
                                // Any result of 0 or above ends the loop, including 0, which still
                                // counts as a failure below.
                                if (mspvr.ErrorCode < 0)
                                {
                                    for (int i = 0; i < 5; i++)
                                    {
                                        mspvr = await MsPayVerifyWithAzureAdAsync(parseMsAppId, mspay.OrderKey, storeContext);
                                        if (mspvr.ErrorCode >= 0)
                                        {
                                            break;
                                        }
                                        await Task.Delay(200);
                                    }
                                }
                            }

                            // Only ErrorCode 1 (Expired) or 2 (Active) counts as confirmed. A
                            // result of 0, -2 or -99 is reported as VerifyFailed with an empty
                            // transaction id.
                            if (mspvr.ErrorCode > 0)
                            {
                                mspay.TransactionId = mspvr.OrderId;
                                await Service.PaymentService.NotifyMgAsync(mspay, "Succeeded");
                                mspay.nofityFlag = 1;
                                try
                                {
                                    // The server order id doubles as the fulfillment tracking id;
                                    // if it is not in GUID form, new Guid throws and the empty
                                    // catch drops the error, leaving the success notice already
                                    // sent.
                                    storeContext.ReportConsumableFulfillmentAsync(productId, 1, new Guid(mspvr.OrderId)).GetResults();
                                }
                                catch { }

                                #region 获取游戏资产列表
                                AssetsList = await IPay.UseAssetsAsync();
                                await UpdateAssetsAsync(0);
                                #endregion
                            }
                            else
                            {
                                mspay.TransactionId = "";
                                await Service.PaymentService.NotifyMgAsync(mspay, "VerifyFailed");
                            }
                            mspvr = null;
                            #endregion
                        }
                        else
                        {
                            // Without server verification the Store status alone decides:
                            // Succeeded gets a locally made GUID as both transaction id and
                            // tracking id, and any other status is sent with an empty transaction
                            // id.
                            if (status.Equals("Succeeded"))
                            {
                                Guid u2 = Guid.NewGuid();
                                mspay.TransactionId = u2.ToString();
                                await Service.PaymentService.NotifyMgAsync(mspay, status);
                                mspay.nofityFlag = 1;
                                try
                                {
                                    storeContext.ReportConsumableFulfillmentAsync(productId, 1, u2).GetResults();
                                }
                                catch { }
                                #region 获取游戏资产列表
                                AssetsList = await IPay.UseAssetsAsync();
                                await UpdateAssetsAsync(0);
                                #endregion
                            }
                            else
                            {
                                mspay.TransactionId = "";
                                await Service.PaymentService.NotifyMgAsync(mspay, status);
                            }
                        }
                        purchaseProperties = null;
                        #endregion

                    }
                    parseMsAppId = null;
                    productId = null;
                }
                catch (Exception ex)
                {
                    string msg = "mspayError=" + ex.Message;
                    ErrorLog.ErrorInfo(msg);
                    await Service.PaymentService.NotifyMgAsync(mspay, "NotPurchased");
                }
                storeContext = null;
            }
            catch (Exception ex)
            {
                ErrorLog.ErrorInfo(ex, "OpenMsPayEx");
            }

            ApplicationManager.FirePayCompleteEvents(mspay.convertPaymentResult());
            FormShow.CloseMdi();
            ApplicationManager.FirePayWindowCloseEvents();
        }

        /// <summary>
        /// Maps the result to ErrorCode 2 for Active, 1 for Expired and 0 for any other status. A
        /// failed token, an empty ticket or a non-"0" verify code gives -2, and an exception gives
        /// -99.
        /// </summary>
        private async Task<Result.MsPayVerifyResult> MsPayVerifyWithAzureAdAsync(string msAppId, string orderKey, StoreContext storeContext)
        {
            Result.MsPayVerifyResult mspvr = new Result.MsPayVerifyResult();
            
            try
            {
                Result.MsPayVerifyResult serviceTicket = await Service.PaymentService.MsPayVerifyGetTokenAsync(ApplicationManager.Token);
                string passport_ticket = serviceTicket.ResData;
                // The token service must answer ResCode "0" with a non-empty ticket, or no Store
                // call is made.
                if (serviceTicket.ResCode == "0" && !string.IsNullOrEmpty(passport_ticket))
                {
                    string serviceTicket_ = string.Empty;
                    try
                    {
                        // Exceptions here are only logged, so a failed lookup turns into the
                        // blank-ticket case below.
                        serviceTicket_ = await storeContext.GetCustomerCollectionsIdAsync(passport_ticket, msAppId);
                        ErrorLog.ErrorDebug("msv2-serviceTicket=" + serviceTicket_);
                    }
                    catch (Exception ex)
                    {
                        ErrorLog.ErrorDebug("msv2-serviceTicketEx=" + ex.Message);
                    }
                    if (string.IsNullOrWhiteSpace(serviceTicket_))
                    {
                        mspvr.ErrorCode = -2;
                    }
                    else
                    {
                        Result.MsPayVerifyResult mspvr1 = await Service.PaymentService.MsPayVerifyAsync(ApplicationManager.Token, orderKey, passport_ticket, serviceTicket_);
                        if (mspvr1.ResCode == "0")
                        {
                            // OrderId is copied on every "0" response, even when the status maps
                            // to 0.
                            mspvr.OrderId = mspvr1.OrderId;
                            if (mspvr1.Status == "Expired")
                            {
                                mspvr.ErrorCode = 1;
                            }
                            else if (mspvr1.Status == "Active")
                            {
                                mspvr.ErrorCode = 2;
                            }
                            else
                            {
                                mspvr.ErrorCode = 0;
                            }
                        }
                        else
                        {
                            mspvr.ErrorCode = -2;
                        }
                    }
                    serviceTicket_ = null;
                }
                else
                {
                    mspvr.ErrorCode = -2;
                }
                passport_ticket = null;
            }
            catch (Exception ex)
            {
                ErrorLog.ErrorDebug("msvEx=" + ex.Message);
                mspvr.ErrorCode = -99;
            }
            ErrorLog.ErrorDebug("MS4-VerifyResult=" + mspvr.ErrorCode);
            return mspvr;
        }

        internal string GeneralPaymentUrl()
        {
            // Ends with "?" so query parameters can be appended straight away.
            return ApplicationManager.StoreUri + "?";
        }
        public async void Alert(string message)
        {
            // Null or empty messages show nothing; there is no await, so the dialog blocks the
            // caller until it is closed.
            if (message != null && message != "")
            {
                System.Windows.Forms.MessageBox.Show(message);
            }
        }
    }
}
