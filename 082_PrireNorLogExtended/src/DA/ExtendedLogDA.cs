using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.Log.Loggers.Extended;

namespace PrireNor.Log.Extended.DA
{
    /// <summary>
    /// This class is the responsible to save the data log into the DB
    /// </summary>
    public class ExtendedLogDA
    {
        public ExtendedLogDA()
        {
        }

        /// <summary>
        /// This function save the data into a DB
        /// </summary>
        /// <param name="idCase">Process instance id</param>
        /// <param name="contentLog">log</param>
        public void addToExtendedLog(int idCase, string contentLog)
        {
            // Looks up the service on each call and does not keep it in this class.
            var service = ServiceLocator.GlobalLazyComponentForLegacyCode<ExtendedLogService>.Service;

            service.AddToExtendedLog(idCase, contentLog);
        }
    }
}
