using System;
using Prirenor.DA;
using Prirenor.DA.Exceptions;

namespace PrireNor.Scheduler.Job.DA
{
    /// <summary>
    /// Static-style helpers that open a provider from the default configuration for a single call
    /// and dispose it when the call returns, even if the call throws.
    /// </summary>
    internal sealed class SchedulerDataExtensions
    {
        /// <summary>
        ///  Executes the specified <see cref="Prirenor.DA.IDataProvider"/> query and then closes the connection.
        /// </summary>
        /// <typeparam name="T">Return query type</typeparam>
        /// <param name="func">A <see cref="Prirenor.DA.IDataProvider"/> query.</param>
        /// <returns>result of the query.</returns>
        public static T ExecuteQuery<T>(Func<IDataProvider, T> func)
        {
            using (var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // The result is produced before disposal, so a lazily read result (a reader or
                // deferred query) must be fully consumed inside func.
                return func(dataProvider);
            }
        }

        /// <summary>
        ///  Executes the specified <see cref="Prirenor.DA.IDataProvider"/> query, closes the connection and handles the exception.
        /// </summary>
        /// <param name="errorNumber">error number of the exception.</param>
        /// <param name="action">A <see cref="Prirenor.DA.IDataProvider"/> query.</param>
        public static void ExecuteQueryAndProcessException(PrireNor.Defs.BaseApplicationException.ENumberError errorNumber, Action<IDataProvider> action)
        {
            using (var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Only ProviderException is wrapped; any other exception from the action passes
                // through unchanged.
                try
                {
                    action(dataProvider);
                }
                catch (ProviderException e)
                {
                    // The caller's error number replaces the provider's, while the message and
                    // inner exception are kept for diagnosis.
                    throw new CSchedulerException(errorNumber, e.Message, e);
                }
            }
        }

        /// <summary>
        ///  Executes the specified <see cref="Prirenor.DA.IDataProvider"/> query, closes the connection and handles the exception.
        /// </summary>
        /// <typeparam name="T">Return query type</typeparam>
        /// <param name="errorNumber">error number of the exception.</param>
        /// <param name="func">A <see cref="Prirenor.DA.IDataProvider"/> query.</param>
        /// <returns>result of the query.</returns>
        public static T ExecuteQueryAndProcessException<T>(PrireNor.Defs.BaseApplicationException.ENumberError errorNumber, Func<IDataProvider, T> func)
        {
            using (var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    return func(dataProvider);
                }
                catch (ProviderException e)
                {
                    throw new CSchedulerException(errorNumber, e.Message, e);
                }
            }
        }
    }
}
