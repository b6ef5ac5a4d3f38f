using System;
using PrireNor.PM.BusinessEntities.EventArgs;

namespace PrireNor.PM.BusinessLogic.Util {
    /// <summary>
    /// Class to allow communication between BusinessLogic and GUI related to:
    /// Show help
    /// </summary>
    public class HelpUtil {
        private static HelpUtil _instance;

        /// <summary>
        /// Occurs when [show help].
        /// </summary>
        public event EventHandler<ItemEventArgs<String>> ShowHelp;

        public static HelpUtil Instance {
            get {
                if (_instance == null) {
                    _instance = new HelpUtil();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Fires the event:ShowHelp
        /// </summary>
        /// <param name="sender">Instance where is firing the event</param>
        /// <param name="key">help key to show</param>
        protected void OnShowHelp(Object sender, String key) {
            // With no handler attached, the request is silently dropped, so the interface must
            // subscribe before the business layer asks for help.
            if(ShowHelp != null) {
                ItemEventArgs<String> arg = new ItemEventArgs<string>();
                arg.Item = key;
                ShowHelp(sender, arg);
            }
        }

        /// <summary>
        /// Private so that Instance is the only way to obtain the object.
        /// </summary>
        private HelpUtil() { }
    }
}
