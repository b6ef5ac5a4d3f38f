/*
 * Runs a connector instance's SAP function, with or without a commit, and turns every failure into
 * one of the application's exception types. ABAP exceptions are matched by key against the
 * instance's configured BAPI exceptions. A match with a transition becomes a CInterfaceException
 * carrying that transition's id, and anything else becomes a SapInvocationException with a
 * readable message. A NotImplementedException, reported as absent connector assemblies, becomes a
 * SapSystemException. Any other error first ends open SAP sessions and then maps to the instance's
 * system-exception transition, if one is set; TransitionProvider turns a transition Guid into the
 * numeric id these mappings use.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Prirenor.Trace;
using PrireNor.Defs;
using Prirenor.Injection.Attributes;
using PrireNor.WFES.Connectors.Model;
using PrireNor.WFES.ExceptionManagement.Interfaces;
using PrireNor.WFES.Connectors.DataServices;
using Prirenor.DataServices;
using Prirenor.UtilCommon;
using Vision.Web.Integration.SAPConnector.SAPClasses.VOs;

namespace PrireNor.WFES.Connectors.DataServices
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    class SapFunctionExecutor : ISapFunctionExecutor
    {
        /// <summary>
        /// These collaborators are set only in the constructor, so calls share no state that
        /// changes between them.
        /// </summary>
        ISapTransactionManager _sapTransactionManager;
        ITransitionProvider _transitionProvider;
        private readonly ISapConnectorLogger _sapConnectorLogger;
        private readonly Tracer _trace;

        public SapFunctionExecutor(ISapTransactionManager sapTransactionManager, ITransitionProvider transitionProvider)
        {
            _sapTransactionManager = sapTransactionManager;
            _transitionProvider = transitionProvider;
            _sapConnectorLogger = new SapConnectorLogger(PrireNorTraces.Connectors_SAP);
            _trace = TraceManager.GetTrace(PrireNorTraces.Connectors_SAP);
        }

        public List<SAPParameterValue> ExecuteFunction(ConnectorInstance connectorInstance, Dictionary<string, object> dictionary, bool executeInTransaction)
        {
            try
            {
                // The level check avoids building the message when info tracing is off.
                if (_trace.IsLevelEnabled(TraceLevel.Info))
                {
                    _sapConnectorLogger.TraceInfo("Execute Connector Instance:" + connectorInstance.Name);
                }

                // The flag decides whether the transaction manager's committing call or the plain
                // call runs the function.
                if (executeInTransaction)
                {
                    return _sapTransactionManager.ExecuteAndCommitFunction(connectorInstance.Configuration, connectorInstance.Name, dictionary);
                }
                else
                {
                    return _sapTransactionManager.ExecuteFunction(connectorInstance.Configuration, connectorInstance.Name, dictionary);
                }
            }
            catch (ABAPException Bapi_Exception)
            {
                // The configured entry is looked up by exception key. Find gives null when no
                // entry has that key, which sends control to the message branch below.
                BAPI_Exception bapi_exception = connectorInstance.BAPI_Exceptions.Find(e => e.ExceptionKey == Bapi_Exception.Key);
                // An empty Guid means no transition is configured for this exception.
                if (bapi_exception != null && bapi_exception.Transition != Guid.Empty)
                {
                    var idTransition = _transitionProvider.GetTransition(bapi_exception.Transition);

                    ThrowInterfaceException(idTransition, BaseApplicationException.ENumberError.Sap_abap_exception, Bapi_Exception);
                }
                else
                {
                    // Suppose the key is "NOT_FOUND", the message is empty and the documentation
                    // is "Record missing": the text used is "Record missing". With no configured
                    // entry at all, the bare key is used.
                    string exceptionMessage = bapi_exception != null ? GetExceptionMessage(bapi_exception) : Bapi_Exception.Key;
                    // The prefix and the detail are joined with no separator. The result fills the
                    // second placeholder of the invocation message, after the connector name.
                    string sapErrorMessage = string.Format("{0}{1}", CResources.GetResourceString("Sap_abap_exception", "abap exception"), exceptionMessage);
                    string errorMessage = string.Format(CResources.GetResourceString("Sap_Invocation_exception", "Errror Invoking SAP Function: {0}. Error Message: {1}"), connectorInstance.Name, sapErrorMessage);

                    if (_trace.IsLevelEnabled(TraceLevel.Error))
                    {
                        _sapConnectorLogger.TraceError(errorMessage);
                    }

                    // Exceptions thrown inside a catch block are not caught by its sibling catch
                    // clauses. So this exception and the interface exception above leave the
                    // method without ending SAP sessions.
                    throw new SapInvocationException(BaseApplicationException.ENumberError.Sap_abap_exception, errorMessage);
                }
                throw;
            }
            catch (NotImplementedException)
            {
                if (_trace.IsLevelEnabled(TraceLevel.Error))
                {
                    _sapConnectorLogger.TraceError(CResources.GetResourceString("Sap_NotImplemented_exception", "In order to connect to SAP, you need to include the SAP.NET assemblies (sapnco.dll and sapnco_util.dll)"));
                }

                throw new SapSystemException(BaseApplicationException.ENumberError.Sap_System_Exception, string.Format(CResources.GetResourceString("Sap_NotImplemented_exception", "In order to connect to SAP, you need to include the SAP.NET assemblies (sapnco.dll and sapnco_util.dll version 3.0.0.42 {0}). \r\n                        Download these assemblies from https://websmp205.sap-ag.de/public/connectors You may include them by adding them in your machine’s GAC. "), Environment.Is64BitProcess ? "X64" : "X86"));
            }
            catch (Exception inner)
            {
                // Sessions are ended before the error is mapped, so this cleanup runs whichever
                // exception is thrown next.
                _sapTransactionManager.EndSAPSessionsIfExist();

                // With a system-exception transition configured, the error becomes a
                // CInterfaceException naming that transition; otherwise it falls through to the
                // generic SapSystemException.
                if (connectorInstance.SystemExceptionTransition != Guid.Empty)
                {
                    int idTransition = _transitionProvider.GetTransition(connectorInstance.SystemExceptionTransition);
                    ThrowInterfaceException(idTransition, BaseApplicationException.ENumberError.Sap_System_Exception, inner);
                }
                throw new SapSystemException(BaseApplicationException.ENumberError.Sap_System_Exception, string.Format(CResources.GetResourceString("Sap_System_exception", "SAP Error: {0}."), inner.Message));
            }
        }

        /// <summary>
        /// Prefers the configured message, then the documentation, then the key, skipping any that
        /// are null or empty.
        /// </summary>
        private string GetExceptionMessage(BAPI_Exception bapi_exception)
        {
            if (!string.IsNullOrEmpty(bapi_exception.Message))
            {
                return bapi_exception.Message;
            }

            if (!string.IsNullOrEmpty(bapi_exception.Documentation))
            {
                return bapi_exception.Documentation;
            }

            return bapi_exception.ExceptionKey;
        }

        /// <summary>
        /// Always throws. The new exception keeps the single transition id, the inner exception's
        /// message and the inner exception itself.
        /// </summary>
        public void ThrowInterfaceException(int idTransition, BaseApplicationException.ENumberError error, Exception inner)
        {
            throw new CInterfaceException(new List<int> { idTransition }, error, inner.Message, inner);
        }
    }

    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    class TransitionProvider : ITransitionProvider
    {
        /// <summary>
        /// Looks up the transition by Guid in the data context and returns its numeric id.
        /// </summary>
        public int GetTransition(Guid guid)
        {
            var transition = DataContext.Processes.GetTransition(guid);

            return transition.Id;
        }
    }
}
