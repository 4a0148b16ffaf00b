/*
 * Receives the browser ActiveX control's events through COM and forwards two of them to the owning
 * ExtendedWebBrowser. BeforeNavigate2 and NewWindow3 each pass the target URL on and write the
 * browser's cancel decision back into the by-ref flag, which is how the control learns whether to
 * go on.
 */
using JalviTo.Module.Assi.Controls;
using JalviTo.Module.Assi.ControlsEvents;
using System.Runtime.InteropServices;

namespace JalviTo.Module.Assi.Events
{
    /// <summary>
    /// The events sink ExtendedWebBrowser connects to the browser's ActiveX control: hands its
    /// navigation and new-window events on to the browser.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class WebBrowserExtendedEvents : StandardOleMarshalObject, DWebBrowserEvents2
    {
        /// <summary>
        /// The browser this sink reports to, fixed at construction.
        /// </summary>
        private readonly ExtendedWebBrowser browser;

        public WebBrowserExtendedEvents(ExtendedWebBrowser browser)
        {
            this.browser = browser;
        }

        public void BeforeNavigate2(object pDisp, ref object URL, ref object flags, ref object targetFrameName, ref object postData, ref object headers, ref bool cancel)
        {
            // The out argument writes the browser's decision straight into the control's ref flag;
            // true stops the navigation.
            browser.OnBeforeNavigate((string)URL, (string)targetFrameName, out cancel);
        }

        public void NewWindow3(object pDisp, ref bool cancel, ref object flags, ref object URLContext, ref object URL)
        {
            // The same pattern for a new window: true keeps the control from opening it.
            browser.OnBeforeNewWindow((string)URL, out cancel);
        }
    }
}

namespace JalviTo.Module.Assi.ControlsEvents
{
    /// <summary>
    /// The browser control's event interface (DWebBrowserEvents2), the two events used.
    /// </summary>
    [ComImport, Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface DWebBrowserEvents2
    {
        /// <summary>
        /// The control calls through IDispatch by these ids, so they must match the control's event
        /// ids; the method order in the interface does not matter.
        /// </summary>
        [DispId(250)]
        void BeforeNavigate2([In, MarshalAs(UnmanagedType.IDispatch)] object pDisp, [In] ref object URL, [In] ref object flags, [In] ref object targetFrameName, [In] ref object postData, [In] ref object headers, [In, Out] ref bool cancel);

        [DispId(273)]
        void NewWindow3([In, MarshalAs(UnmanagedType.IDispatch)] object pDisp, [In, Out] ref bool cancel, [In] ref object flags, [In] ref object URLContext, [In] ref object URL);
    }
}
