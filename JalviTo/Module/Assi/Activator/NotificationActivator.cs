using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace JalviTo.Module.Assi.Activator
{
    /// <summary>
    /// Base class of the toast activator: Windows calls Activate on the COM callback interface
    /// when the user clicks a toast, and the call is handed on to OnActivated.
    /// </summary>
    public abstract class NotificationActivator : NotificationActivator.INotificationActivationCallback
    {
        public abstract void OnActivated(string invokedArgs, NotificationUserInput userInput, string appUserModelId);

        public void Activate(string appUserModelId, string invokedArgs, NOTIFICATION_USER_INPUT_DATA[] data, uint dataCount)
        {
            OnActivated(invokedArgs, new NotificationUserInput(data, dataCount), appUserModelId);
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct NOTIFICATION_USER_INPUT_DATA
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string Key;

            [MarshalAs(UnmanagedType.LPWStr)]
            public string Value;
        }

        [ComImport, Guid("53E31837-6600-4A81-9395-75CFFE746F94"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComVisible(true)]
        public interface INotificationActivationCallback
        {
            void Activate(
                [In, MarshalAs(UnmanagedType.LPWStr)] string appUserModelId,
                [In, MarshalAs(UnmanagedType.LPWStr)] string invokedArgs,
                [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] NOTIFICATION_USER_INPUT_DATA[] data,
                [In, MarshalAs(UnmanagedType.U4)] uint dataCount);
        }
    }

    /// <summary>
    /// The values the user entered or picked on the toast, by input id.
    /// </summary>
    public class NotificationUserInput
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        internal NotificationUserInput(NotificationActivator.NOTIFICATION_USER_INPUT_DATA[] data, uint dataCount)
        {
            for (int i = 0; data != null && i < dataCount; i++)
            {
                values[data[i].Key] = data[i].Value;
            }
        }

        public string this[string key] => values[key];
    }
}
