/*
 * Declares how names and tokens are resolved under a root Guid into entity Guids or an
 * XPathFinding. Two of the methods take a callback over a Guid, an int and a Guid-keyed
 * dictionary, plus the changeset's objects, which are passed along during resolution.
 */
using System;
using System.Collections.Generic;
using Prirenor.Cloud.Catalog.Client.Cache;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Processor.XPath;

namespace Prirenor.Cloud.Catalog.Client.Processor.XPath
{
	public interface IContextValidator
	{
		Guid? GetEntityGuid(Guid root, string name);

		XPathFinding GetChildByName(Guid root, Guid? contextEntity, string name, Action<Guid, int, Dictionary<Guid, CatalogObject>> synchronizeContentAction, List<CatalogObject> changesetObjects);

		Guid? GetRelatedEntity(Guid root, Guid? context, string token, Action<Guid, int, Dictionary<Guid, CatalogObject>> synchronizeContentAction, List<CatalogObject> changesetObjects);
	}
}
