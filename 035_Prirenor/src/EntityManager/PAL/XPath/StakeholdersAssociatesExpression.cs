/*
 * Builds four-item rows for a List<BaseEntity>: the record's Id as an int, its display value, the
 * localized display name of its entity and the entity guid as a string. eval loops over the list,
 * and GetEntityInfo reads the entity metadata through CEntityManager for each record.
 */
using Prirenor.BusinessEntities;
using Prirenor.Injection;
using PrireNor.Defs;
using PrireNor.EntityManager.Entities;
using PrireNor.PAL.XPath;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using PrireNor.PAL.XPath.Parser;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager.PAL.XPath 
{
    internal class StakeholdersAssociatesExpression : AbstractXPathExpression
    {
        private readonly object _elements;

        public StakeholdersAssociatesExpression(object element)
        {
            _elements = element;
        }

        public override object eval()
        {
            var response = new ArrayList();

            // Only a List<BaseEntity> is read; an ArrayList, a single record or null yields an
            // empty list.
            var list = _elements as List<BaseEntity>;
            if (list != null)
            {
                foreach (BaseEntity element in list)
                {
                    response.Add(this.GetEntityInfo(element));
                }
            }

            return response;
        }

        private ArrayList GetEntityInfo(BaseEntity baseEntity)
        {
            var info = new ArrayList();

            var entity = CEntityManager.GetEntity(baseEntity.getIdEnt());
            // Convert.ToInt32 turns a null Id into 0 and throws on text that is not a number.
            var associatedUserId = Convert.ToInt32(XPathUtil.evaluateXPath(baseEntity, "Id"));
            object entityDispalyValue = entity.DisplayName;
            // When the entity has a display attribute, that attribute supplies a per-record value;
            // otherwise the entity's DisplayName is used for every row.
            if(!string.IsNullOrEmpty(entity.DisplayAttrib))
            {
                entityDispalyValue = XPathUtil.evaluateXPath(baseEntity, entity.DisplayAttrib);
            }
            
            // The localized title is looked up under "<entity guid>:DisplayName" in the current UI
            // culture.
            var entityDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetResource(System.Globalization.CultureInfo.CurrentUICulture.Name, entity.GuidEnt + ":DisplayName");

            info.Add(associatedUserId);
            info.Add(entityDispalyValue);
            info.Add(entityDisplayName);
            info.Add(entity.GuidEnt.ToString());

            return info;
        }
    }
}
