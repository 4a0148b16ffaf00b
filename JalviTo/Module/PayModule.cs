/*
 * Runs a Microsoft Store purchase for an order fetched from the backend and reports the outcome
 * through a shared listener. OpenMsPay first asks ReportServer for the order details and rejects
 * orders without a secret key. It then starts a background task that binds a StoreContext to the
 * process window and requests the purchase. For NotFulfilled or AlreadyPurchased it reports
 * fulfillment and retries once, and on success it notifies the backend and reports consumable
 * fulfillment. The static msPayListener and isNeedDebug fields are shared by every call and are
 * read from the worker thread.
 */
using System;
using System.Threading.Tasks;
using JalviTo.Server;
using Windows.Foundation;
using Windows.Services.Store;
using System.Diagnostics;
using System.Windows.Forms;

namespace JalviTo.Module
{
    public class PayModule
    {
        /// <summary>
        /// Shared by all purchases: the delegate overload replaces it on each call, the
        /// one-argument overload uses whatever is currently set, and a null listener means no
        /// callbacks.
        /// </summary>
        public static IMSPayListener msPayListener = null;

        /// <summary>
        /// When true, most steps show a message box with a step label or with request and order
        /// data; a box shown from the worker task blocks that task until it is dismissed.
        /// ReportServer reads this flag too.
        /// </summary>
        public static bool isNeedDebug = true;
        /// <summary>
        /// 支付
        /// </summary>
        /// <returns></returns>
        public static string OpenMsPay(string data, DELEGATE_onPurchaseSuccess sfn, DELEGATE_onPurchaseFailed ffn)
        {
            // Must be set before the purchase starts, because the background task reads
            // msPayListener when it finishes.
            msPayListener = new DefaultMsPayListener(sfn, ffn);
            return OpenMsPay(data);
        }

        /// <summary>
        /// 支付
        /// </summary>
        /// <returns></returns>
        public static string OpenMsPay(string data)
        {
            //获取订单信息  
            MicrosoftPurchaseOrderInfo orderInfo = null;
            try
            {
                 if(isNeedDebug){
                    MessageBox.Show(data);
                 }
                // Data with fewer than four comma fields also throws here, because ReportServer
                // then reads AbsoluteUri from a null Uri.
                orderInfo = ReportServer.GetOrderInfo(data);
                if (isNeedDebug)
                {
                    MessageBox.Show(orderInfo.orderKey);
                    MessageBox.Show("Exception e01:" + orderInfo.secretKey);
                }
            }
            catch (Exception e01)
            {
                if (msPayListener != null) msPayListener.onPurchaseFailed("exception:" + e01.Message + "\n" + e01.StackTrace);
                MessageBox.Show("Exception :GetOrderInfo failed:" + e01.Message + "\n" + e01.StackTrace);

                // A synchronous failure: the listener is told, and the caller receives
                // "exception".
                return "exception";
            }

            // Without a secret key the success notice cannot be signed in createUrl, so the order
            // is treated as missing.
            if (orderInfo == null || string.IsNullOrEmpty(orderInfo.secretKey))
            {
                if (msPayListener != null) msPayListener.onPurchaseFailed("result:order info is not exist.");
                return "failed";
            }

            // The task is started but not awaited, and its string result is never read here;
            // callers learn the outcome only through msPayListener, which is invoked on a
            // thread-pool thread.
            Task<string> task = Task.Run(async () =>
            {

                try
                {
                    if (isNeedDebug)
                    {
                        MessageBox.Show("Exception e02");
                    }
                    //初始化PurchaseResult对象
                    StoreContext context = null;
                    if (isNeedDebug)
                    {
                        MessageBox.Show("Exception e03");
                    }
                    context = StoreContext.GetDefault();
                    if (isNeedDebug)
                    {
                        MessageBox.Show("Exception e04");
                    }
                    // Initialize this call for a desktop applicaton. See: https://developer.microsoft.com/en-us/windows/uwp/monetize/in-app-purchases-and-trials#initialize-purchase-for-a-desktop-app
                    var initWindow = (IInitializeWithWindow)(object)context;
                    if (isNeedDebug)
                    {
                        MessageBox.Show("Exception e05");
                    }
                    Process currentProcess = Process.GetCurrentProcess();
                    IntPtr processMainWindowHandle = currentProcess.MainWindowHandle;
                    if (isNeedDebug)
                    {
                        MessageBox.Show("Exception e06");
                    }
                    // A desktop app must bind the StoreContext to an owner window before
                    // RequestPurchaseAsync can show the Store UI; a process without a main window
                    // passes IntPtr.Zero.
                    initWindow.Initialize(processMainWindowHandle);
                    if (isNeedDebug)
                    {
                        MessageBox.Show("Exception e07");
                    }
                    // The same productId is used for this request, for the fulfillment report and
                    // for the retry below.
                    StorePurchaseResult result = await context.RequestPurchaseAsync(orderInfo.productId);
                    if (isNeedDebug)
                    {
                        MessageBox.Show("Exception e09");
                    }
                    if (result == null)
                    {
                        if (msPayListener != null) msPayListener.onPurchaseFailed("result:micro pay RequestPurchaseAsync Result is null");
                        if (isNeedDebug)
                        {
                            MessageBox.Show("micro pay Result is not valid");
                        }
                        return "null result";
                    }
                    // A Store-side error always cancels the order on the backend through
                    // returnUrl, and the error text is shown even when isNeedDebug is false.
                    if (result.ExtendedError != null)
                    {
                        if (isNeedDebug)
                        {
                            MessageBox.Show("Exception e10");
                        }
                        MessageBox.Show(result.ExtendedError.Message);
                        if (isNeedDebug)
                        {
                            MessageBox.Show("Exception e11");
                        }
                        ReportServer.MSPaymentCancel(orderInfo);
                        if (isNeedDebug)
                        {
                            MessageBox.Show("Exception e12");
                        }
                        if (isNeedDebug)
                        {
                            MessageBox.Show("Exception e13");
                        }
                        if (msPayListener != null) msPayListener.onPurchaseFailed("result:" + result.ExtendedError.ToString());
                        // nofityFlag is still 0 at this point, so the PayResult appended here is
                        // not marked complete.
                        return "PayError" + orderInfo.convertPaymentResult().ToString();
                    }
                    else
                    {
                        if (isNeedDebug)
                        {
                            MessageBox.Show("Exception e14");
                            MessageBox.Show(result.Status.ToString());
                        }


                        // Statuses are compared by their enum names, which matches comparing the
                        // enum values. NotFulfilled means an earlier purchase of this consumable
                        // was never reported as fulfilled, and that blocks a new purchase until it
                        // is.
                        if (result.Status.ToString().Equals(StorePurchaseStatus.NotFulfilled.ToString()) || result.Status.ToString().Equals(StorePurchaseStatus.AlreadyPurchased.ToString()))
                        {
                            if (isNeedDebug)
                            {
                                MessageBox.Show("Exception e15");
                            }
                            // A fresh tracking id for this fulfillment report.
                            Guid b = Guid.NewGuid();
                            if (isNeedDebug)
                            {
                                MessageBox.Show("Exception e16");
                            }

                            // Reports a quantity of 1 as fulfilled, which clears the pending
                            // consumable so the purchase can be requested again.
                            IAsyncOperation<StoreConsumableResult> asy = context.ReportConsumableFulfillmentAsync(orderInfo.productId, 1, b);
                            await asy;
                            if (isNeedDebug)
                            {
                                MessageBox.Show("Exception e17");
                            }

                            // The second and last attempt; no further retries follow.
                            result = await context.RequestPurchaseAsync(orderInfo.productId);
                            if (isNeedDebug)
                            {
                                MessageBox.Show("Exception e18");
                            }
                            // If the retry fails with a status other than the two checked below,
                            // nothing is returned here and control falls through to the Succeeded
                            // check after this block.
                            if (result.ExtendedError != null)
                            {
                                if (isNeedDebug)
                                {
                                    MessageBox.Show("Exception e19");
                                }

                                ReportServer.MSPaymentCancel(orderInfo);
                                if (isNeedDebug)
                                {
                                    MessageBox.Show("Exception e20");
                                }
                                if (isNeedDebug)
                                {
                                    MessageBox.Show("Exception e21");
                                }
                                if (msPayListener != null) msPayListener.onPurchaseFailed("result:" + result.Status.ToString()+"\n"+result.ExtendedError.Message);
                                if (result.Status.ToString().Equals(StorePurchaseStatus.NotFulfilled.ToString()))
                                {
                                    if (isNeedDebug)
                                    {
                                        MessageBox.Show("Exception e22");
                                    }
                                    return "NotFulfilled" + orderInfo.convertPaymentResult().ToString();
                                }
                                else if (result.Status.ToString().Equals(StorePurchaseStatus.AlreadyPurchased.ToString()))
                                {
                                    if (isNeedDebug)
                                    {
                                        MessageBox.Show("Exception e23");
                                    }
                                    return "AlreadyPurchased" + orderInfo.convertPaymentResult().ToString();
                                }
                            }
                            //其他异常
                        }
                        // Reached with the first result or with the retry result; any status other
                        // than Succeeded goes to the else branch.
                        if (result.Status.ToString().Equals(StorePurchaseStatus.Succeeded.ToString()))
                        {

                            if (isNeedDebug)
                            {
                                MessageBox.Show("Exception e24");
                            }
                            // This one id is both the transaction id sent to the backend and the
                            // tracking id for the fulfillment report below.
                            Guid b = Guid.NewGuid();
                            if (isNeedDebug)
                            {
                                MessageBox.Show("Exception e25");
                            }
                            orderInfo.transactionid = b.ToString();
                            orderInfo.status = "Succeeded";
                            if (isNeedDebug)
                            {
                                MessageBox.Show("Exception e26");
                            }
                            // createUrl signs transactionid and status, so both must be set before
                            // this call.
                            ReportServer.MSPurchaseSendReport(orderInfo);
                            if (isNeedDebug)
                            {
                                MessageBox.Show("Exception e27");
                            }
                            // Setting the flag to 1 makes convertPaymentResult mark the result
                            // "success" with IsComplete 1, both in the callback and in the
                            // returned string.
                            orderInfo.nofityFlag = 1;
                            if (isNeedDebug)
                            {
                                MessageBox.Show("Exception e28");
                            }
                            //通知发货

                            // 正式
                            try
                            {
                                if (isNeedDebug)
                                {
                                    MessageBox.Show("Exception e27");
                                }
                                // Any exception from reporting fulfillment is caught here, so the
                                // success callback below still runs.
                                IAsyncOperation<StoreConsumableResult> asy = context.ReportConsumableFulfillmentAsync(orderInfo.productId, 1, b);
                                asy.GetResults();
                            }
                            catch (Exception exx)
                            {
                                if (isNeedDebug)
                                {
                                    MessageBox.Show("Exception ReportConsumableFulfillmentAsync：" + exx.Message);
                                }

                            }
                            if (isNeedDebug)
                            {
                                MessageBox.Show("Exception e28");
                            }
                            if (msPayListener != null) msPayListener.onPurchaseSuccess(orderInfo.convertPaymentResult().ToString());
                            return "Succeeded 00" + orderInfo.convertPaymentResult().ToString();
                        }
                        else
                        {
                            if (isNeedDebug)
                            {
                                MessageBox.Show("Exception e29");
                            }
                            if (msPayListener != null) msPayListener.onPurchaseFailed("result:" + result.Status.ToString());
                            // Other statuses, for example NotPurchased when the user cancels, are
                            // returned as their enum name.
                            return result.Status.ToString();
                        }
                    }
                }
                catch (Exception e)
                {
                    // Every exception in the task ends here, including one thrown by a listener
                    // callback, and it is followed by one more failure callback.
                    if (msPayListener != null) msPayListener.onPurchaseFailed("exception:" + e.Message + "\n" + e.StackTrace);
                    if (isNeedDebug)
                    {
                        MessageBox.Show("Exception e30");
                    }
                    if (isNeedDebug)
                    {
                        MessageBox.Show(e.Message);
                    }
                    if (isNeedDebug)
                    {
                        MessageBox.Show("Succeeded02 Exception e31");
                    }
                }
                
                // Reached only after the catch above, since every path in the try returns.
                return "Succeeded 01" + orderInfo.convertPaymentResult().ToString();
            });
            // Returned as soon as the task starts, whatever the purchase outcome.
            return "pay fail";
        }


    }

    /// <summary>
    /// Adapts a success delegate and a failure delegate to IMSPayListener; both must be non-null,
    /// since each method invokes its delegate directly.
    /// </summary>
    class DefaultMsPayListener: IMSPayListener
    {
        private DELEGATE_onPurchaseSuccess sfn;
        private DELEGATE_onPurchaseFailed ffn;

        public DefaultMsPayListener(DELEGATE_onPurchaseSuccess sfn, DELEGATE_onPurchaseFailed ffn)
        {
            this.sfn = sfn;
            this.ffn = ffn;
        }
        public void onPurchaseFailed(string result)
        {
            this.ffn(result);
        }
        
        public void onPurchaseSuccess(string result)
        {
            this.sfn(result);
        }

    }
}
