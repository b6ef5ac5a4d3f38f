/*
 * Holds the entity GUID that XPath steps resolve against, plus a global fallback GUID.
 */
using System;

namespace Prirenor.Cloud.Catalog.Client.Processor.XPath
{
	internal class XPathContext
	{
		internal Guid? Context { get; set; }
		internal Guid? GlobalContext { get; set; }
	}
}
