/*
 * Bundles a flag saying whether a query should use the invariant culture with the UI culture and
 * the currency culture to apply otherwise. Two factories read both cultures from the current
 * thread.
 */
using System.Globalization;
using System.Threading;

namespace PrireNor.WFES.Query
{
    /// <summary>
    /// Represents the culture information used in query execution.
    /// </summary>
    public struct CultureInformation
    {
        /// <summary>
        /// The this() call zero-initialises the struct, so its auto-properties can be assigned
        /// inside the constructor.
        /// </summary>
        public CultureInformation(bool useInvariantCulture, CultureInfo currentUiCulture, CultureInfo currencyCulture)
            : this()
        {
            this.UseInvariantCulture = useInvariantCulture;
            this.CurrentUiCulture = currentUiCulture;
            this.CurrencyCulture = currencyCulture;
        }

        #region Properties
        public bool UseInvariantCulture { get; private set; }
        public CultureInfo CurrentUiCulture { get; private set; }
        public CultureInfo CurrencyCulture { get; private set; }
        #endregion Properties

        #region Factory methods
        /// <summary>
        /// Both factories take the thread's CurrentUICulture at call time for both cultures and
        /// differ only in the flag, so later culture changes on the thread do not affect the
        /// returned value.
        /// </summary>
        public static CultureInformation InvariantCulture()
        {
            return new CultureInformation(true, Thread.CurrentThread.CurrentUICulture, Thread.CurrentThread.CurrentUICulture);
        }

        public static CultureInformation CurrentCulture()
        {
            return new CultureInformation(false, Thread.CurrentThread.CurrentUICulture, Thread.CurrentThread.CurrentUICulture);
        }

        #endregion
    }
}
