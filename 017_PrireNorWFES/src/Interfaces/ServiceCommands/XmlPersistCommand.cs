/*
 * Writes the current response document into the scope, mapping it onto the context entity relative
 * to the model's XPathContext through the scopes XML helper. Nothing happens when no document is
 * set.
 */
using Prirenor.BusinessEntities.Forms;
using Prirenor.UtilCommon;
using Prirenor.BusinessEntities.Systems;
using PrireNor.WFES.Interfaces.Model;
using PAL;

namespace PrireNor.WFES.Interfaces.ServiceCommands
{
    class XmlPersistCommand : ICommand
    {
        private WebServiceDataModel _model;
        private InterfaceUtils _utils;

        public XmlPersistCommand(WebServiceDataModel model)
        {
            _model = model;
            _utils = new InterfaceUtils(model);
        }

        public void Execute()
        {
            if (_model.ActualXml != null)
            {
                _utils.ScopesXmlHelper.fromXmlToEntityWithScopes(_model.XPathContext, _model.Scope, _model.ContextEntity, _model.ActualXml, false, false);
            }
        }
    }
}
