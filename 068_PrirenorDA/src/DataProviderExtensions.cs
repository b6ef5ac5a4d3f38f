using System;
using System.Collections.Generic;
using Prirenor.DA.Defs;

namespace Prirenor.DA
{
    /// <summary>
    /// Extension methods for <see cref="IDataProvider"/>
    /// </summary>
    public static class DataProviderExtensions
    {

        /// <summary>
        /// Returns a instance of <see cref="IDataProvider"/> default with default configuration
        /// </summary>
        public static IDataProvider NewDataProvider
        {
            get
            {
                // Each read of this property creates a new provider, and the caller owns it and
                // must dispose it.
                return CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
            }
        }

        #region ExecuteQueryAndProcessException

        /// <summary>
        /// Executes an action of queries in a db provider with possibility to process exception
        /// </summary>
        /// <param name="dataProvider">Instance of <see cref="IDataProvider"/></param>
        /// <param name="action">Action with one argument, in this case the db provider</param>
        /// <param name="exceptionProcessor">Exception processor</param>
        public static void ExecuteQueryAndProcessException(this IDataProvider dataProvider, Action<IDataProvider> action, Func<Exception, Exception> exceptionProcessor = null)
        {
            // The action is wrapped as a function returning an empty string, so one code path
            // handles both forms.
            dataProvider.ExecuteQueryAndProcessException(dProvider => { action(dProvider); return string.Empty; }, exceptionProcessor);
        }

        /// <summary>
        /// Executes a func of queries in a db provider with possibility to process exception
        /// </summary>
        /// <typeparam name="T">Result type</typeparam>
        /// <param name="dataProvider">Instance of <see cref="IDataProvider"/></param>
        /// <param name="func">Func with one argument, in this case the db provider</param>
        /// <param name="exceptionProcessor">Exception processor</param>
        /// <returns>Request result</returns>
        public static T ExecuteQueryAndProcessException<T>(this IDataProvider dataProvider, Func<IDataProvider, T> func, Func<Exception, Exception> exceptionProcessor = null)
        {
            exceptionProcessor = exceptionProcessor ?? DefaultExceptionProcessor;
            // The provider is disposed when this call ends, so it must not be reused after the
            // call.
            using (dataProvider)
            {
                try
                {
                    return func(dataProvider);
                }
                catch (Exception ex)
                {
                    // Whatever the processor returns is thrown. The default processor returns the
                    // same exception, which is rethrown with a new stack trace.
                    throw exceptionProcessor(ex);
                }
            }
        }

        #endregion

        #region AddParameterList

        /// <summary>
        /// Adds parameters in inner collection
        /// </summary>
        /// <typeparam name="T">List type</typeparam>
        /// <param name="provider">Instance of <see cref="IDataProvider"/></param>
        /// <param name="dataType">Parameter type</param>
        /// <param name="paramName">Parameter name</param>
        /// <param name="groupSize">Parameters size</param>
        /// <param name="list">List of parameters</param>
        /// <returns>Parameter list</returns>
        public static List<string> AddParameterList<T>(this IDataProvider provider, EDataType dataType, string paramName, int groupSize, List<T> list)
        {
            var listIn = new List<string>();

            // The group size is rounded up to the multiple above the list count. For example, a
            // count of 7 with a group size of 5 gives 10, and a count of 10 gives 15. Because the
            // loop also stops at list.Count, only one parameter is added per item; a group size of
            // zero throws DivideByZeroException.
            groupSize = (((list.Count + groupSize) / groupSize) * groupSize);
            for (var i = 0; i < groupSize && i < list.Count; i++)
            {
                var registry = list[i];
                // Each name is the base name followed by its index, such as p0, p1 and p2, so the
                // base name must be unique within the command.
                provider.AddParameter(paramName + i, dataType, 0, registry);
                listIn.Add(paramName + i);
            }

            return listIn;
        }

        #endregion

        /// <summary>
        /// Executes a func of queries in a db provider
        /// </summary>
        /// <typeparam name="T">Result type</typeparam>
        /// <param name="dataProvider">Instance of <see cref="IDataProvider"/></param>
        /// <param name="func">Func with one argument, in this case the db provider</param>
        /// <returns>Request result</returns>
        public static T ExecuteQuery<T>(this IDataProvider dataProvider, Func<IDataProvider, T> func)
        {
            // The provider is disposed when this call ends, even if the function throws.
            using (dataProvider)
            {
                return func(dataProvider);
            }
        }

        /// <summary>
        /// Executes an action of queries in a db provider
        /// </summary>
        /// <param name="dataProvider">Instance of <see cref="IDataProvider"/></param>
        /// <param name="action">Action with one argument, in this case the db provider</param>
        public static void ExecuteQuery(this IDataProvider dataProvider, Action<IDataProvider> action)
        {
            using (dataProvider)
            {
                action(dataProvider);
            }
        }

        /// <summary>
        /// Default exception processor
        /// </summary>
        private static readonly Func<Exception, Exception> DefaultExceptionProcessor = exception => exception;
    }
}
