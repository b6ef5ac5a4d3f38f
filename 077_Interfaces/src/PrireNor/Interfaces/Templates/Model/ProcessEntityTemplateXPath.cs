/*
 * Couples a template's XPath list with a default-template flag, a timestamp and an optional
 * template Guid. The list is kept by reference, and only Timestamp and GuidTemplate can change
 * after construction.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.Interfaces.Templates.Model
{
	public class ProcessEntityTemplateXPath
	{
		public ProcessEntityTemplateXPath(bool isDefaultTemplate, List<TemplateXPath> templateXPaths, int timestamp, Guid? guidTemplate)
		{
			IsDefaultTemplate = isDefaultTemplate;
			TemplateXPaths = templateXPaths;
			Timestamp = timestamp;
			GuidTemplate = guidTemplate;
		}

		public bool IsDefaultTemplate { get; private set; }
		public List<TemplateXPath> TemplateXPaths { get; private set; }
		public int Timestamp { get; set; }
		public Guid? GuidTemplate { get; set; }
	}
}
