namespace PrireNor.EntityManager.Entities
{
	using PrireNor.PAL;
	using System;
	using System.Text;
	/// <summary>
	/// Description of the type LetterUploadRecord.
	/// </summary>
	public class LetterUploadRecord : FileUploadRecord, ILetterUploadRecord
	{
		public int idTemplate;

		/// <summary>
		/// Initializes a new instance of the <see cref="LetterUploadRecord"/> class.
		/// </summary>
		public LetterUploadRecord()
		{
		}

		#region ILetterUploadRecord
		/// <summary>
		/// Returns the value fo the ToTemplate
		/// </summary>
		/// <returns>Value fo the ToTemplate</returns>
		public int getIdTemplate()
		{
			return this.idTemplate;
		}

		/// <summary>
		/// Sets the value fo the ToTemplate
		/// </summary>
		/// <param name="idTemplate">New value fo the ToTemplate</param>
		public void setIdTemplate(int idTemplate)
		{
			this.idTemplate = idTemplate;
		}
		#endregion ILetterUploadRecord

		#region IBaseEntity

		/// <summary>
		/// Returns the entity name
		/// </summary>
		/// <returns>Entity name</returns>
		public override string getEntityName()
		{
			return "LetterUploadRecord";
		}

		/// <summary>
		/// Returns the name of the primary key
		/// </summary>
		/// <returns>Primary key field name</returns>
		public override string getSurrogateKey()
		{
			// The surrogate key name differs from the entity name, which callers use for lookups.
			return "idLetterUploadRecord";
		}

		/// <summary>
		/// Returns the entity representation in XML format
		/// </summary>
		/// <returns>Entity in XML format</returns>
		public override string toXML()
		{
			StringBuilder XmlInfo = new StringBuilder();

			// Only the empty root element is written; neither idTemplate nor inherited fields are
			// serialized.
			XmlInfo.Append("<LetterUploadRecord>");
			XmlInfo.Append("</LetterUploadRecord>");

			return XmlInfo.ToString();
		}
		#endregion IBaseEntity

		#region IXPathable
		/// <summary>
		/// Returns the value of the property in the propertyName argument
		/// </summary>
		/// <param name="propertyName">Property Name</param>
		/// <returns>Property Value</returns>
		protected override object GetPropertyValueByName(string propertyName)
		{
			// The name match ignores case, so "IdTemplate" and "idtemplate" both resolve here; any
			// other name falls through to the base class.
			if (String.Equals(propertyName, "idtemplate", StringComparison.OrdinalIgnoreCase))
			{
				return this.getIdTemplate();
			}

			//Call the super class
			return base.GetPropertyValueByName(propertyName);
		}

		/// <summary>
		/// Given a property name and setter function it returns the correct property getter
		/// </summary>
		/// <param name="propertyName">Property Name</param>
		/// <param name="newValue">Setter function</param>
		public override void SetPropertyValue(string propertyName, object newValue)
		{
			if (String.Equals(propertyName, "idtemplate", StringComparison.OrdinalIgnoreCase))
			{
				// The unboxing cast throws InvalidCastException unless newValue is a boxed int; a
				// long or a string is not converted.
				this.setIdTemplate((int)newValue);
				return;
			}

			//Call the super class
			base.SetPropertyValue(propertyName, newValue);
		}
		#endregion IXPathable
	}
}
