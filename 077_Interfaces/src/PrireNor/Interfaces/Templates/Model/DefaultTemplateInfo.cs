/*
 * Holds what a default template shows: a title element, an optional image field, optional
 * repeaters and a list of XPaths created on demand. Both AddTemplateXPath overloads also overwrite
 * Timestamp with the caller's value, so it reflects the most recent addition.
 */
using System.Collections.Generic;
using Prirenor.DA.Defs;

namespace Prirenor.Interfaces.Templates.Model
{
	public class DefaultTemplateInfo
	{
		private List<TemplateXPath> _templateXPaths;

		public TemplateElement Title { get; set; }
		public TemplateElementXpath Image { get; set; }
		public List<TemplateRepeater> Repeaters { get; set; }

		public List<TemplateXPath> TemplateXPaths
		{
			get
			{
				// Creates the list on first read, so TemplateXPaths never returns null, even
				// before any XPath is added.
				return _templateXPaths ?? (_templateXPaths = new List<TemplateXPath>());
			}
		}

		public void AddTemplateXPath(string xpath, EElementType elementType, int timestamp)
		{
			if (_templateXPaths == null)
				_templateXPaths = new List<TemplateXPath>();
			_templateXPaths.Add(new TemplateXPath(xpath, elementType));
			Timestamp = timestamp;
		}

		public void AddTemplateXPath(string xpath, EElementType elementType, EDataType subAttribType, int timestamp)
		{
			if (_templateXPaths == null)
				_templateXPaths = new List<TemplateXPath>();
			_templateXPaths.Add(new TemplateXPath(xpath, elementType, subAttribType));
			Timestamp = timestamp;
		}

		public bool HasImage()
		{
			return Image != null;
		}

		public bool HasRepeaters()
		{
			// A null list and an empty list both count as having no repeaters.
			return Repeaters != null && Repeaters.Count > 0;
		}

		public int Timestamp { get; set; }
	}
}
