namespace PrireNor.WFES.DA
{
    using System.Data;
    using System.Text;

    using Prirenor.DA;
    using Prirenor.DA.Defs;
    using Prirenor.DA.Exceptions;

    /// <summary>
    /// Database access. This class implements the methods to access timers on a database.
    /// </summary>
    public class CTimerManagerDA
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CTimerManagerDA"/> class>
        /// </summary>
        public CTimerManagerDA()
        {
        }

        /// <summary>
        /// Gets the timer events registered for a task, ordered by their event order
        /// </summary>
        /// <returns>DataTable that contains all the registered timers</returns>
        /// <param name="idTask">Id Task</param>
        public DataTable getAllTimers(int idTask)
        {
            // Declared outside the try so the finally block can dispose it; it stays null if
            // creating the provider throws.
            IDataProvider provider = null;
            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sSQL = new StringBuilder(" select idtaskevent, idrule, tskEvTime from taskevent ");
                // Only events of type 4 are returned, ordered by tskEvOrder so callers see the
                // timers in their configured sequence.
                sSQL.Append(@"where idTaskEventType=4 and idTask = @idTask order by tskEvOrder asc");
                provider.AddParameter("@idTask", EDataType.Int, 0, idTask);
                // The result set is named "Timer" and read back under that same name; both strings
                // must change together.
                return provider.RunQuery(sSQL.ToString(), "Timer").Tables["Timer"];
            }
            catch (ProviderException ex)
            {
                throw new ExceptionManagement.DA.DataAccessException(
                    Defs.BaseApplicationException.ENumberError.select_query_exception, ex.Message, ex);
            }
            finally
            {
                // Runs on both success and failure, so every call releases its provider exactly
                // once.
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Release all resources for the proccess running
        /// on this instance
        /// </summary>
        public void Dispose()
        {
            // Nothing to do
        }
    }
}
