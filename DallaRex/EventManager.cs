/*
 * Keeps one lazily created, process-wide instance that relays asset-change notifications: callers
 * pass AssetsChangedEventArgs to DoAssetsChanged, which raises AssetsChanged for subscribers or
 * logs when there are none.
 */
using DallaRex.Interface;
using DallaRex.UI;
using DallaRex.Utils;
using System;

namespace DallaRex
{
    public class EventManager
    {
        private EventManager()
        { }

        private static EventManager _instance;
        public static EventManager Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both saw null from creating two
                // instances.
                if (_instance ==null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance ==null)
                        {
                            _instance = new EventManager();
                        }
                    }
                }
                return _instance;
            }
        }

        public event EventHandler<AssetsChangedEventArgs> AssetsChanged;

        public void DoAssetsChanged(AssetsChangedEventArgs args)
        {
            // With no subscribers, the notification is logged and dropped.
            if (AssetsChanged == null)
            {
                ErrorLog.ErrorInfo("3.DoAssetsChanged=NULL");
                return;
            }
            // The sender is null even though this is an instance member.
            AssetsChanged(null, args);
        }
        private static readonly object _instanceLock = new object();
    }
}
