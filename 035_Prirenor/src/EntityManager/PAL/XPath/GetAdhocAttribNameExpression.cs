/*
 * Returns, for XPath callers, the name of an ad hoc entity's attribute, found by the attribute's
 * guid in that entity's metadata. If no attribute has that guid, Find yields null and reading Name
 * throws.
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
	public class GetAdhocAttribNameExpression : AbstractXPathExpression
	{
		private Guid _entityId;
		private Guid _attributeId;
		public GetAdhocAttribNameExpression(Guid entityId, Guid attributeId)
		{
			_entityId = entityId;
			_attributeId = attributeId;
		}

		public override object eval()
		{
            var attributeName = GlobalLazyComponentForLegacyCode<IMetadataManager>.Service
                                .GetById<Prirenor.Metadata.Process.AdHoc.AdhocEntity>(_entityId)
                                .Attributes
                                .Find(x => x.AttribGuid == _attributeId)
                                .Name;

			return attributeName;
		}
	}
}
