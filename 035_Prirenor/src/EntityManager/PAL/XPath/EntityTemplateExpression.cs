/*
 * Resolves a record in the scope and evaluates a template's XPaths against it. The values are
 * returned in an EntityTemplateData together with the entity guid, the record key, the template
 * guid and a timestamp. The constructor does all lookups up front: it resolves the record, loads
 * its entity metadata and picks either the given template's XPaths or the entity's default
 * template. eval then only asks IEntityTemplateHelper for the data and reads the template's
 * modification date.
 */
using System;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Entities;
using Prirenor.Injection;
using Prirenor.Interfaces.Templates.Model;
using Prirenor.Metadata;
using Prirenor.Metadata.Forms;
using Prirenor.Metadata.Interfaces;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.Web.Interfaces.Entities;
using PrireNor.Web.Interfaces.Entities.Model;
using PrireNor.PAL.XPath.Parser;
using Prirenor.MD.Services.Metadata;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager.PAL.XPath
{
    using Entity = Prirenor.BusinessEntities.Entities.Entity;
    public class EntityTemplateExpression : AbstractXPathExpression
    {
        private readonly IBaseEntity _baseEntity;
        private readonly Entity _entity;
        private readonly List<TemplateXPath> _xpathList;
        private readonly Guid? _templateGuid;

        public EntityTemplateExpression(string xPath, Guid? templateGuid, IScopeable scope, string xpathContext)
        {            
            // When the XPath finds no record, the constructor stops here and leaves the entity and
            // XPath list unset. eval checks the same field and returns an empty result.
            _baseEntity = GetBaseEntity(scope, xpathContext, xPath);

            if (_baseEntity == null)
            {
                return;
            }

            _entity = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataRelationalFacade>.Service.GetEntityById(_baseEntity.getIdEnt());
            // The template guid is stored only when one is given, so GuidTemplate stays null for
            // the default template.
            if (templateGuid.HasValue)
            {
                _xpathList = ServiceLocator.GlobalLazyComponentForLegacyCode<IEntityTemplateHelper>.Service.GetTemplateXPaths(templateGuid.Value);
                _templateGuid = templateGuid;
            }
            else
            {
                // Get default entity template
                _xpathList = ServiceLocator.GlobalLazyComponentForLegacyCode<IEntityTemplateHelper>.Service.GetEntityDefaultTemplateXPaths(_entity.Guid, false);
            }
        }

        public override object eval()
        {
            var result = new EntityTemplateData();

            if (_baseEntity != null)
            {
                // Evaluate xpaths for this baseEntity   
                result.Data = ServiceLocator.GlobalLazyComponentForLegacyCode<IEntityTemplateHelper>.Service.GetDataTemplates(_xpathList, _baseEntity);
                result.GuidEntity = _entity.Guid.ToString();
                result.SurrogateKey = _baseEntity.getId();
                result.GuidTemplate = _templateGuid;
                var template = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetById<Template>(_templateGuid.GetValueOrDefault());
                // Timestamp is the whole seconds from 1970-01-01 to the template's modified date,
                // cast to int; a ModifiedDate of 1970-01-02 00:00 gives 86400. When no template is
                // found it is 0.
                result.Timestamp = template != null ? (int)(template.ModifiedDate.Value - new System.DateTime(1970, 1, 1)).TotalSeconds : 0;
            }

            return result;
        }

        private IBaseEntity GetBaseEntity(IScopeable scope, string xpathContext, string xPath)
        {
            // The context and the relative XPath are joined with XPathUtil.concatXPath, and a
            // result that is not an IBaseEntity becomes null.
            var xpath = XPathUtil.concatXPath(xpathContext, xPath);
            var baseEntity = scope.getXPath(xpath);
            return baseEntity as IBaseEntity;
        }
    }
}
