/*
 * Handles a service's XML reply by running a fixed chain of commands over one shared
 * WebServiceDataModel. The raw reply is traced first, then validated against the schema, checked
 * for configured errors and transformed. The transformed reply is traced, and then it is
 * persisted. Every command is built from the same model in the constructor, so each step sees the
 * ActualXml left by the step before it.
 */
using System.Diagnostics;
using PrireNor.Defs;
using PrireNor.WFES.ExceptionManagement.Interfaces;
using PrireNor.WFES.Interfaces.Model;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.Web.Interfaces.Interop;

namespace PrireNor.WFES.Interfaces.ServiceCommands
{
    internal class XmlResponseProcessor : ICommand
    {
        private WebServiceDataModel _model;
        private InterfaceUtils _utils;
        private ICommand _xmlValidator;
        private ICommand _xmlErrorChecker;
        private ICommand _xmlTransformer;
        private ICommand _xmlPersistCommand;

        private IInteropSoapTraceFacade InterfaceTraceProvider
        {
            // Resolved through the service locator on every access rather than held in a field.
            get { return ServiceLocator.GlobalLazyComponentForLegacyCode<IInteropSoapTraceFacade>.Service; }
        }

        public XmlResponseProcessor(WebServiceDataModel model)
        {
            _model = model;
            _utils = new InterfaceUtils(model);
            _xmlValidator = new XmlValidator(_model);
            _xmlErrorChecker = new XmlErrorChecker(_model);
            _xmlTransformer = new XmlTransformer(_model);
            _xmlPersistCommand = new XmlPersistCommand(_model);
        }

        public void Execute()
        {
            TraceResponse();

            // Validation and error checking run before the transformer, so they see the
            // untransformed reply, and an exception from either stops the chain before
            // persistence.
            _xmlValidator.Execute();
            _xmlErrorChecker.Execute();
            _xmlTransformer.Execute();
            
            // ActualXml now holds the transformer's output, the reply itself when no input XSL is
            // configured.
            TraceResponseTransformed();

            _xmlPersistCommand.Execute();
        }

        private void TraceResponse()
        {
            // Tracing happens only when the channel has Info enabled and ActualXml is not null.
            if (InterfaceTraceProvider.Response.IsLevelEnabled(TraceLevel.Info))
            {
                if (_model.ActualXml != null)
                {
                    InterfaceTraceProvider.Response.TraceInformation("Prirenor SOA response");
                    _utils.Trace(_model.TraceDate, _model.RadNumber + "_PrireNorSOAResponse", _model.ActualXml.OuterXml);
                }
            }
        }

        private void TraceResponseTransformed()
        {
            if (InterfaceTraceProvider.ResponseTransformed.IsLevelEnabled(TraceLevel.Info))
            {
                if (_model.ActualXml != null)
                {
                    InterfaceTraceProvider.ResponseTransformed.TraceInformation("Prirenor SOA response transformed");
                    _utils.Trace(_model.TraceDate, _model.RadNumber + "_PrireNorSOAResponseTransformed", _model.ActualXml.OuterXml);
                }
            }
        }
    }
}
