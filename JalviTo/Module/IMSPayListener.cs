namespace JalviTo.Module
{
    public delegate void DELEGATE_onPurchaseSuccess(string result);

    public delegate void DELEGATE_onPurchaseFailed(string result);

    /// <summary>
    /// Receives the outcome of a Microsoft Store purchase started by PayModule.OpenMsPay.
    /// </summary>
    public interface IMSPayListener
    {
        void onPurchaseSuccess(string result);

        void onPurchaseFailed(string result);
    }
}
