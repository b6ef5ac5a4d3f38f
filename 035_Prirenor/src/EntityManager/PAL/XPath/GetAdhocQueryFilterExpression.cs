/*
 * Builds a LIKE condition on an ad hoc attribute for use as an XPath query filter. The attribute
 * guid is mapped to its name through the metadata manager, and the caller's filter text follows
 * the keyword unchanged.
 */
using System;
using PrireNor.PAL.XPath;
using Prirenor.Metadata.Interfaces;
using Prirenor.Injection.ServiceLocator;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.EntityManager.PAL.XPath
{
    public class GetAdhocQueryFilterExpression : AbstractXPathExpression
    {
        private Guid _entityId;
        private Guid _attributeId;
        private string _filter;

        public GetAdhocQueryFilterExpression(Guid entityId, Guid attributeId, string filter)
        {
            _entityId     = entityId;
            _attributeId  = attributeId;
            _filter       = filter;
        }

        public override object eval()
        {
            //Retrieving the Attribute name to build the string filter to be sent to  XpathExpression
            var myAtt = GlobalLazyComponentForLegacyCode<IMetadataManager>.Service
                                      .GetById<Prirenor.Metadata.Process.AdHoc.AdhocEntity>(_entityId)
                                      .Attributes.Find(obj => obj.AttribGuid == _attributeId);
            // The filter text is inserted verbatim, so any quoting and wildcards must already be
            // in it. Example: attribute Title and filter "'%abc%'" give "Title LIKE '%abc%'".
            return myAtt.Name + " LIKE " + _filter;
        }
    }
}
