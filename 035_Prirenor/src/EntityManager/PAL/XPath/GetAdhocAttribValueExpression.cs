/*
 * Reads an ad hoc attribute's value from a context object for XPath callers. The attribute guid is
 * first mapped to the attribute name in the ad hoc entity's metadata, and that name is then read
 * from the context through BAPropertyUtils.getPropertyXPath. A null context gives null without
 * consulting the metadata.
 */
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.XPath;
using System;
using Prirenor.Metadata.Interfaces;
using Prirenor.Injection.ServiceLocator;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.EntityManager.PAL.XPath
{
    public class GetAdhocAttribValueExpression : AbstractXPathExpression
    {
        private Guid _entityId;
        private Guid _attributeId;
        private IXPathable _context;

        public GetAdhocAttribValueExpression(IXPathable context, Guid entityId, Guid attributeId)
        {
            _context        = context;
            _entityId     = entityId;
            _attributeId  = attributeId;
        }

        public override object eval()
        {
            object result = null;
            if (_context != null)
            {
                //Retrieving the Attribute name to be sent to  BAPropertyUtils.getPropertyXPath
                var adhocEntityName = GlobalLazyComponentForLegacyCode<IMetadataManager>.Service
                                                    .GetById<Prirenor.Metadata.Process.AdHoc.AdhocEntity>(_entityId)
                                                    .Attributes.Find(delegate(Prirenor.Metadata.Process.AdHoc.AdhocAttribute obj) { return obj.AttribGuid == _attributeId; });
                // If no attribute matches the guid, adhocEntityName is null and this line throws.
                result = BAPropertyUtils.getPropertyXPath(_context, adhocEntityName.Name);
            }
            return result;
        }
    }
}
