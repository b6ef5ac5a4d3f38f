/*
 * Declares a single operation that processes one catalog object under a root Guid, given
 * synchronizeContentAction and the changeset's objects.
 */
using System;
using System.Collections.Generic;
using Prirenor.Cloud.Catalog.Common;

namespace Prirenor.Cloud.Catalog.Client.Processor.XPath
{
	public interface IXPathProcessor
	{
		void Process(Guid root, CatalogObject catalogObject, Action<Guid, int, Dictionary<Guid, CatalogObject>> synchronizeContentAction, List<CatalogObject> changesetObjects);
	}
}
