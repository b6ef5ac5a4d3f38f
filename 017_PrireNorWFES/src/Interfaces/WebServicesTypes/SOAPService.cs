/*
 * Runs a SOAP call as a fixed pipeline over one shared model. The steps are request body values,
 * request headers, invocation, response headers and response values, in that order. The scope is
 * checkpointed first and committed only after every step succeeds. On any exception it is rolled
 * back and the exception is rethrown. The constructor arguments only back the read-only
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Prirenor.BusinessEntities.Systems;
using PrireNor.WFES.Interfaces.ServiceCommands;
using PrireNor.WFES.Interfaces.Model;
using PrireNor.EntityManager.ClassGenerator;

namespace PrireNor.WFES.Interfaces.WebServicesTypes
{
    class SOAPService : IWebService
    {
        #region Properties

        public NetworkCredential Credentials
        {
            get { return _credentials; }
        }

        public string Method
        {
            get { return _method; }
        }

        public string URL
        {
            get { return _url; }
        }

        public WebServiceType WSType
        {
            get { return _wstype; }
        }

        #endregion

        #region Fields

        private NetworkCredential _credentials;
        private List<ICommand> _commands = new List<ICommand>();
        private string _method;
        private string _url;
        private WebServiceType _wstype;
        private WebServiceDataModel _model;

        #endregion

        #region Constructor

        public SOAPService(WebServiceDataModel model, string url, string method, WebServiceType wstype, NetworkCredential credentials)
        {
            _model = model;
            _url = url;
            _method = method;
            _wstype = wstype;
            _credentials = credentials;

            // Both writers must run before the invocation, which sends their RequestValues and
            // RequestHeaderValues. Both readers run after it, because they consume its
            // ResponseHeaderValues and ResponseValues.
            _commands.Add(new RequestXmlWriter(model));
            _commands.Add(new SOAPRequestHeaderXmlWriter(model));
            _commands.Add(new SOAPInvokationCommand(model));
            _commands.Add(new SOAPResponseHeaderXmlReader(model));
            _commands.Add(new SOAPResponseReader(model));
        }

        #endregion

        #region Methods

        public void Process()
        {
            try
            {
                //Temporal hook to ensure the assembly is built to not get build compilation errors caused by the lack of code that compiled on production mode.
                var dynamicEntitiesAssembly = EntityBuilder.GetAssembly();

                // The checkpoint comes before any command so that RollBack returns the scope to
                // this point when a later step fails.
                _model.Scope.checkPoint();
                foreach (ICommand cmd in _commands)
                {
                    cmd.Execute();
                }
                _model.Scope.commitData();
            }
            catch (Exception)
            {
                _model.Scope.RollBack();
                throw;
            }
        }

        #endregion
    }
}
