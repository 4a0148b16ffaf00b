static class Program
{
    // What a toast click hands to the activator; exit code 3 means ToastAd returned.
    static int Main(string[] args)
    {
        JalviTo.Module.Assi.Activator.MyNotificationActivator.ToastAd(args[0]);
        return 3;
    }
}
