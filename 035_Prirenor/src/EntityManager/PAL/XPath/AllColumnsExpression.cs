/*
 * Turns one record or an ArrayList of records into a grid-like payload. For each record it builds
 * a three-item list: the record id, a list of column descriptors and a list of values in matching
 * positions. eval picks the input shape and hands each record to getEntityInfo. getEntityInfo
 * reads the entity's attribute metadata through CEntityManager, fetches each value with
 * XPathUtil.evaluateXPath and localizes column titles through the IResourceCatalog service. The
 * first column is always the associated user, followed by one column per attribute of the record's
 * entity.
 */
using Prirenor.BusinessEntities;
using Prirenor.Injection;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.EntityManager.Entities;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using System;
using System.Collections;
using System.Web;
using PrireNor.PAL.XPath.Parser;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager.PAL.XPath
{
    public class AllColumnsExpression : AbstractXPathExpression
    {
        private string _xpathContext;
        private object _elements;

        public AllColumnsExpression(object scope, string xpathContext, object elements)
        {
            _xpathContext = xpathContext;
            _elements = elements;
        }

        public AllColumnsExpression(object elements)
        {
            _elements = elements;
        }

        /// <summary>
        /// Any other input, including null, yields an empty list. Each ArrayList item is cast to
        /// IBaseEntity, so an item of another type throws InvalidCastException.
        /// </summary>
        public override object eval()
        {
            var response = new ArrayList();

            var baseEntity = _elements as IBaseEntity;
            var listBaseEntity = _elements as ArrayList;

            if (baseEntity != null)
            {
                response.Add(this.getEntityInfo(baseEntity));
            }
            else
            {
                if (listBaseEntity != null)
                {
                    foreach (IBaseEntity element in listBaseEntity)
                    {
                        response.Add(this.getEntityInfo(element));
                    }
                }
            }

            return response;
        }

        /// <summary>
        /// columns and data grow in step, so columns[i] describes data[i]; for an entity with two
        /// attributes, both lists end with three items.
        /// </summary>
        private ArrayList getEntityInfo(IBaseEntity baseEntity)
        {
            var info = new ArrayList();
            var columns = new ArrayList();
            var data = new ArrayList();

            // Get basic atributes
            info.Add(baseEntity.getId());

            // Get entity
            var entity = CEntityManager.GetEntity(baseEntity.getIdEnt());

            IBaseEntity associatedUser = XPathUtil.evaluateXPath(baseEntity, "associatedUser") as IBaseEntity;
            // With no associated user, an empty list still fills the value slot so the columns
            // stay aligned. fullName is read only when the user's entity is WFUSER; otherwise the
            // name slot is an empty string.
            if (associatedUser != null)
            {
                var userData = new ArrayList() {
                    associatedUser.getId(),
                    associatedUser.getEntityName().Equals("WFUSER") ? XPathUtil.evaluateXPath(associatedUser, "fullName") : string.Empty 
                };
                data.Add(userData);
            }
            else
            {
                data.Add(new ArrayList());
            }
            columns.Add("associateUser");

            foreach (DictionaryEntry de in entity.Attributes)
            {
                var currentAttribute = ((CAttribute)de.Value);
                // Column titles are looked up under the key "<attribute guid>:DisplayName" in the
                // current UI culture.
                string attDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResource(System.Globalization.CultureInfo.CurrentUICulture.Name, currentAttribute.GuidAttrib + ":DisplayName");
                var columnData = new ArrayList();
                columnData.Add(currentAttribute.Name);
                columnData.Add(attDisplayName);

                columns.Add(columnData);

                object result = XPathUtil.evaluateXPath(baseEntity, currentAttribute.Name);
                // Values that are records are replaced by a display string; plain values go into
                // data unchanged.
                var relatedEntityBase = result as IBaseEntity;
                if (relatedEntityBase != null)
                {
                    var displayAttributeValue = string.Empty;

                    // Uploaded file records contribute an empty string as their display value.
                    if (relatedEntityBase is PrireNor.EntityManager.Entities.FileUploadRecord)
                    {
                        data.Add(displayAttributeValue);
                    }
                    else
                    {
                        // Without a display attribute, the related record's surrogate key value is
                        // shown. With one, its raw value is passed to GetStringMetadata together
                        // with the related record's guid key and entity name, and the returned
                        // text is used.
                        if (string.IsNullOrEmpty(currentAttribute.RelatedEntity.DisplayAttrib))
                        {
                            displayAttributeValue = XPathUtil.evaluateXPath(relatedEntityBase, currentAttribute.RelatedEntity.SurrogateKey).ToString();
                        }
                        else
                        {
                            displayAttributeValue = XPathUtil.evaluateXPath(relatedEntityBase, currentAttribute.RelatedEntity.DisplayAttrib).ToString();
                            displayAttributeValue = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata((Guid)XPathUtil.evaluateXPath(relatedEntityBase, currentAttribute.RelatedEntity.SurrogateGuidKeyV2), currentAttribute.RelatedEntity.Name, displayAttributeValue);
                        }

                        data.Add(displayAttributeValue);
                    }
                }
                else
                {
                    data.Add(result);
                }
            }

            // Add response
            info.Add(columns);
            info.Add(data);

            return info;
        }
    }
}
