/*
 * Gets a template form for an entity from the entity templates service. Which of the three service
 * calls it makes depends on whether a template guid was given and whether the default template is
 * asked for.
 */
using System;
using Prirenor.Injection;
using Prirenor.Metadata.Forms;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
namespace PrireNor.Render.JQuery.Metadata
{
    internal class MetadataStrategyTemplate : MetadataStrategy
    {
        private readonly Guid _entityGuid;
        private readonly bool _isProcessData;
        private readonly int _idUser;
        private readonly TemplateType _templateType;
        private readonly bool _showInProcesses;
        private readonly Guid _templateGuid;
        private readonly bool _isDefaultTemplate;

        /// <summary>
        /// The entity, user, template type and process values only reach the two calls made when no
        /// template guid is given.
        /// </summary>
        internal MetadataStrategyTemplate(Guid entityGuid, bool isProcessData, int idUser, TemplateType templateType,
            bool showInProcesses, Guid templateGuid, bool isDefaultTemplate)
        {
            this._entityGuid = entityGuid;
            _isProcessData = isProcessData;
            _idUser = idUser;
            this._templateType = templateType;
            this._showInProcesses = showInProcesses;
            this._templateGuid = templateGuid;
            _isDefaultTemplate = isDefaultTemplate;
        }

        public override Form GetForm()
        {
            // With no template guid, _isDefaultTemplate chooses between the entity's default
            // template and its ordinary entity template. Both calls get the same five arguments.
            if (_templateGuid == Guid.Empty && _isDefaultTemplate)
            {
                return ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.BL.EntityTemplates.ITemplates>.Service.GetEntityDefaultTemplate(_entityGuid, _isProcessData, _idUser, _templateType, _showInProcesses);
            }
            else if (_templateGuid == Guid.Empty && !_isDefaultTemplate)
            {
                return ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.BL.EntityTemplates.ITemplates>.Service.GetEntityTemplate(_entityGuid, _isProcessData, _idUser, _templateType, _showInProcesses);
            }
            else
            {
                return ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.BL.EntityTemplates.ITemplates>.Service.GetTemplate(_templateGuid);
            }
        }
    }
}
