/*
 * Finds the text that names an entity instance. GetDisplayAttribNameEntityExpression picks the
 * entity's display attribute, either the one configured on the entity or else the attribute with
 * the lowest Order. ResolveDisplayNameEntityExpression evaluates that attribute's catalog name as
 * an XPath against the context instance. A context that is not IXPathable gives null.
 */
using System;
using System.Linq;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Interfaces;
using Prirenor.Injection.ServiceLocator;
using LanguageExt;
using Attrib = Prirenor.Metadata.Entities.Attrib;
using PrireNor.PAL.XPath.Parser;


namespace PrireNor.EntityManager.PAL.XPath
{
	public class ResolveDisplayNameEntityExpression : AbstractXPathExpression
	{
		private readonly Guid _entityId;
		private readonly object _context;

		public ResolveDisplayNameEntityExpression(object context, Guid entityId)
		{
			_context = context;
			_entityId = entityId;
		}


		public override object eval()
		{
			string displayNameValue = null;
			var xPathable = _context as IXPathable;

			if (xPathable != null)
			{
				// Convert.ToString turns the evaluated name into a string before it is used as the
				// path.
				var displayAttributeName = Convert.ToString(new GetDisplayAttribNameEntityExpression(_entityId).eval());
				if (displayAttributeName != null)
				{
					displayNameValue = Convert.ToString(new XpathExpression(xPathable, displayAttributeName).eval());
				}
			}

			return displayNameValue;
		}
	}

	public class GetDisplayAttribNameEntityExpression : AbstractXPathExpression
	{
		private Guid _entityId;

		public GetDisplayAttribNameEntityExpression(Guid entityId)
		{
			_entityId = entityId;
		}

		public override object eval()
		{
			// A display attribute that cannot be found becomes an empty string, not null.
			return GetFirstDisplayAttribute().IfNone(string.Empty);
		}

        private Option<string> GetFirstDisplayAttribute()
        {
            var metamanager           = GlobalLazyComponentForLegacyCode<IMetadataManager>.Service;
            var entity                = metamanager.GetById<Prirenor.Metadata.Entities.Entity>(_entityId);

            // Without a configured display attribute, the entity's child attributes are sorted by
            // Order and the first one's CatalogName is used. The null-conditional chain yields
            // null when there are none, and the Option conversion treats that as None.
            if (!entity.DisplayAttribute.HasValue)
                return metamanager.GetByParentId<Attrib>(_entityId)?
                                  .OrderBy(a => a.Order)?
                                  .FirstOrDefault()?
                                  .CatalogName;

            // With a configured display attribute, that attribute is loaded by its id and its
            // catalog name is returned.
            var attribute             = metamanager.GetById<Attrib>(entity.DisplayAttribute.Value);
            return attribute.CatalogName;
        }
    }
}
