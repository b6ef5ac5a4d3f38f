/*
 * Holds one element's custom property values in the older model format, which XmlSerializer reads
 * and writes as an ElementId attribute plus a Values list.
 */
using System;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties
{
	/// <summary>
	/// The custom property values of one element (models of earlier versions).
	/// </summary>
	[XmlType(TypeName = "ElementPropertyValues")]
	public class ElementPropertyValues
	{
		private CustomPropertyValueCollection _values;

		public ElementPropertyValues()
		{
		}

		public ElementPropertyValues(Guid elementId)
		{
			ElementId = elementId;
		}

		[XmlAttribute(AttributeName = "ElementId")]
		public Guid ElementId { get; set; }

		[XmlArray(ElementName = "Values")]
		public CustomPropertyValueCollection Values
		{
			get
			{
				// Created on first read, so Values never returns null, even after null was
				// assigned.
				if (_values == null)
					_values = new CustomPropertyValueCollection();
				return _values;
			}
			set
			{
				_values = value;
			}
		}
	}
}
