/*
 * Holds state for one evaluation; ParseAndEval resets the path, the referenced GUID list and the
 * ignore flag before each run.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.Cloud.Catalog.Client.Processor.XPath
{
	internal class XPathEvaluatorParameters
	{
		internal Guid Root { get; set; }
		internal string EvaluatedXPath { get; set; }
		/// <summary>
		/// Once set, Eval copies the tokens of every remaining element unchanged.
		/// </summary>
		internal bool IgnoreAllRemainingParts { get; set; }
		internal List<Guid> ReferencedObjects { get; set; }
		internal IContextValidator ContextValidator { get; set; }
	}
}
