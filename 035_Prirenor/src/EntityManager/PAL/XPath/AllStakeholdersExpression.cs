/*
 * Builds four-item rows from either an ArrayList of records or a single record: the record id, its
 * Name value, the localized display name of its entity and that entity's guid as a string. eval
 * collects the rows. GetEntityInfo reads the guid through CEntityManager from the record id, then
 * resolves the resource "<guid>:DisplayName" in the current UI culture.
 */
using Prirenor.BusinessEntities;
using Prirenor.Injection;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using System.Collections;
using System.Web;
using PrireNor.PAL.XPath.Parser;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager.PAL.XPath
{
    public class AllStakeholdersExpression : AbstractXPathExpression
    {
        private string _xpathContext;
        private object _elements;

        public AllStakeholdersExpression(object scope, string xpathContext, object elements)
        {
            _xpathContext = xpathContext;
            _elements = elements;
        }

        /// <summary>
        /// Both input shapes are checked in turn, and anything else yields an empty list. Every
        /// ArrayList item must be an IBaseEntity, or the cast in the loop throws.
        /// </summary>
        public override object eval()
        {
            var response = new ArrayList();

            var list = _elements as ArrayList;
            if (list != null)
            {
                foreach (IBaseEntity element in list)
                {
                    response.Add(this.GetEntityInfo(element));
                }
            }

            var element2 = _elements as IBaseEntity;
            if (element2 != null)
            {
                response.Add(this.GetEntityInfo(element2));
            }

            return response;
        }

        private ArrayList GetEntityInfo(IBaseEntity baseEntity)
        {
            var info = new ArrayList();

            var stakeholderName = XPathUtil.evaluateXPath(baseEntity, "Name");
            var guidEnt = CEntityManager.GetEntityGuidFromId(baseEntity.getId()).ToString();
            var displayName = string.Format("{0}:DisplayName", guidEnt);
            var entityDispalyValue = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResource(System.Globalization.CultureInfo.CurrentUICulture.Name, displayName);

            info.Add(baseEntity.getId());
            info.Add(stakeholderName);
            info.Add(entityDispalyValue);
            info.Add(guidEnt);

            return info;
        }
    }
}
