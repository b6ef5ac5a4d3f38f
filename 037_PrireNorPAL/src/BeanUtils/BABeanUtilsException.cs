/*
 * Exception raised by the bean utilities; every constructor except the cause-only one sets the
 * inherited SPrefix to "26".
 */
using System;
using PrireNor.PAL.Util;

namespace PrireNor.PAL.BeanUtils {
    /// <summary>
    /// PrireNor Bean Utils exception class
    /// </summary>
    public class BABeanUtilsException : BAException {
        #region Constructors
        public BABeanUtilsException() {
            SPrefix = "26";
        }

        public BABeanUtilsException(string message)
            : base(message) {
            SPrefix = "26";
        }

        /// <summary>
        /// This overload does not set SPrefix, so an exception built only from a cause keeps
        /// whatever prefix the base class leaves.
        /// </summary>
        public BABeanUtilsException(Exception cause)
            : base(cause) {
        }

        public BABeanUtilsException(string message, Exception cause)
            : base(message, cause) {
            SPrefix = "26";
        }
        #endregion
    }
}
