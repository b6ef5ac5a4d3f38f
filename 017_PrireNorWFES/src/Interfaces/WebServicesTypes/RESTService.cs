/*
 * Runs a REST call as a fixed pipeline over one shared model. RequestXmlWriter builds the request
 * values, RESTInvokationCommand sends the first one and stores the reply, and RESTResponseReader
 * maps the reply into the scope. The scope is checkpointed before the commands and committed only
 * after all of them succeed. Any exception rolls it back and is rethrown. URL, method, type and
 * credentials only back the read-only properties; the commands read their settings from the model.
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
    class RESTService : IWebService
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

        public RESTService(WebServiceDataModel model, string url, string method, WebServiceType wstype, NetworkCredential credentials)
        {
            _model = model;
            _url = url;
            _method = method;
            _wstype = wstype;
            _credentials = credentials;

            // The order is required: each command reads what the one before it stored on the
            // model.
            _commands.Add(new RequestXmlWriter(model));
            _commands.Add(new RESTInvokationCommand(model));
            _commands.Add(new RESTResponseReader(model));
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
            catch (Exception ex)
            {
                _model.Scope.RollBack();
                throw ex;
            }
        }

        #endregion
    }
}
