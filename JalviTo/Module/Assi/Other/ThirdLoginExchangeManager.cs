using JalviTo.Module.Assi.Controls;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace JalviTo.Module.Assi.Other
{
    /// <summary>
    /// ComVisible lets an instance serve as ObjectForScripting, so page script can call notify.
    /// </summary>
    [ComVisible(true)]
    public class ThirdLoginExchangeManager
    {
        private DallaRex.UI.FrmThirdLogin loginForm;
        
        public ThirdLoginExchangeManager(DallaRex.UI.FrmThirdLogin wf = null)
        {
            this.loginForm = wf;
        }

        public void notify(string message)
        {
            OnScriptNotify(message);
              
        }

        /// <summary>
        /// Any message containing "success" reports success and closes the browser. Any other
        /// message reports failure. Without a sign-in window (the browser shell's page) there is
        /// nobody to tell.
        /// </summary>
        void OnScriptNotify(string message)
        {
            if (message.Contains("success"))
            {
                loginForm?.OnThirdLoginResult(true);
                loginForm?.CloseWebbrowser();
            }
            else
                loginForm?.OnThirdLoginResult(false);   
        }
        
    }
}
