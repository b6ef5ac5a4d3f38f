/*
 * Opens a data provider on the default configuration, runs a caller's callback on it and disposes
 * it when the callback returns or throws. The ProcessException variants turn a ProviderException
 * into a DataAccessException carrying the caller's error number, with the provider's message as a
 * fallback. The DataProviderFunctions variant instead hands any exception to a caller-supplied
 * mapper. DataProviderFunctions also re-exposes these helpers as extension methods over a
 * provider-factory delegate and a provider. AddListParameters registers one named parameter per
 * integer and returns the names so callers can build parameter lists.
 */
using System;
using PrireNor.Defs;
using PrireNor.WFES.ExceptionManagement.DA;
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace PrireNor.WFES.DA
{
    internal sealed class WFEDataExtensions
    {
        public static void ExecuteQueryAndProcessException(Action<IDataProvider> action,
            BaseApplicationException.ENumberError errorNumber = BaseApplicationException.ENumberError.Historical_Queries_Error,
            string exceptionMessage = null)
        {
            // The using block sits outside the try, so the provider is disposed after the
            // converted exception has been thrown.
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    action(dataProvider);
                }
                catch (Prirenor.DA.Exceptions.ProviderException pe)
                {
                    // A null exceptionMessage keeps the provider's own message, and the original
                    // exception is kept as the inner exception.
                    throw new DataAccessException(errorNumber, exceptionMessage ?? pe.Message, pe);
                } 
            }
        }

        public static T ExecuteQueryAndProcessException<T>(Func<IDataProvider, T> func,
            BaseApplicationException.ENumberError errorNumber = BaseApplicationException.ENumberError.Historical_Queries_Error,
            string exceptionMessage = null)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    // The function's result is returned after the provider is disposed. The
                    // exception handling is the same as in the Action overload.
                    return func(dataProvider);
                }
                catch (Prirenor.DA.Exceptions.ProviderException pe)
                {
                    throw new DataAccessException(errorNumber, exceptionMessage ?? pe.Message, pe);
                }
            }

        }

        internal static System.Collections.Generic.List<string> AddListParameters(IDataProvider provider, EDataType dataType, string prefixName, System.Collections.Generic.List<int> list)
        {
            var nameParameters = new System.Collections.Generic.List<string>();
            // An empty list adds no parameters and returns an empty list.
            foreach (var item in list)
            {
                // The name joins the prefix and the value. For example, prefix "@id" with [3, 8]
                // gives "@id3" and "@id8", so two equal values produce the same name twice.
                var parameterName = $"{prefixName}{item}";
                provider.AddParameter(parameterName, dataType, 0, item);
                nameParameters.Add(parameterName);
            }

            return nameParameters;
        }
    }

    public class DataProviderExtensions
    {
        /// <summary>
        /// Unlike WFEDataExtensions, this does not convert exceptions; they pass through unchanged
        /// after the provider is disposed.
        /// </summary>
        public static T ExecuteQuery<T>(Func<IDataProvider, T> func)
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                return func(provider);
            }
        }

        public static void ExecuteQuery(Action<IDataProvider> action)
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                action(provider);
            }
        }

        /// <summary>
        /// Opens a provider on the default configuration (CAssignationCountDA:
        /// NewDataProvider.ExecuteQueryAndProcessException(func, exceptionProcessor)).
        /// </summary>
        public static Func<IDataProvider> NewDataProvider
        {
            // Each read returns a new delegate, and no provider exists until that delegate is
            // invoked.
            get { return () => CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration); }
        }
    }

    /// <summary>
    /// The provider helpers CAssignationCountDA calls in extension form.
    /// </summary>
    internal static class DataProviderFunctions
    {
        /// <summary>
        /// Runs the function on a new provider, disposed afterwards; any exception is handed to
        /// exceptionProcessor and the exception it returns is thrown.
        /// </summary>
        internal static T ExecuteQueryAndProcessException<T>(this Func<IDataProvider> newProvider, Func<IDataProvider, T> func, Func<Exception, Exception> exceptionProcessor)
        {
            // The factory delegate is invoked once per call, so each call gets its own provider.
            using (IDataProvider provider = newProvider())
            {
                try
                {
                    return func(provider);
                }
                catch (Exception ex)
                {
                    // Every exception type is caught, including non-provider ones, and whatever
                    // the processor returns is thrown in its place.
                    throw exceptionProcessor(ex);
                }
            }
        }

        /// <summary>WFEDataExtensions.AddListParameters in extension form.</summary>
        internal static System.Collections.Generic.List<string> AddListParameters(this IDataProvider provider, EDataType dataType, string prefixName, System.Collections.Generic.List<int> list)
        {
            // This forwards with unchanged arguments, so the naming and return rules are the same
            // as in WFEDataExtensions.AddListParameters.
            return WFEDataExtensions.AddListParameters(provider, dataType, prefixName, list);
        }
    }
}
