/*
 * Holds the string settings of one association as a plain mutable record, where SimpleXPath
 * derives a copy of XPath without its trailing bracketed part.
 */
using System;

namespace PrireNor.Render
{
	public class AssociationFact
	{
		#region Properties

		private string xPath;
		private string attribute;
		private string additionalAttribute;
		private string label;
		private string displayAttribXpath;
		private string additionalDisplayAttribXpath;

		public string XPath
		{
			get
			{
				return this.xPath;
			}
			set
			{
				this.xPath = value;
			}
		}

		/// <summary>
		/// Strips only the last bracketed suffix, so "items/item[3]" becomes "items/item", and a
		/// path not ending in "]" comes back unchanged. XPath must be set first, because EndsWith
		/// is called on it.
		/// </summary>
		public string SimpleXPath
		{
			get
			{
				string xPath = this.xPath;
				if(xPath.EndsWith("]"))
				{
					xPath = xPath.Substring (0, xPath.LastIndexOf("["));
				}
				return xPath;
			}
		}



		public string Attribute
		{
			get
			{
				return this.attribute;
			}
			set
			{
				this.attribute = value;
			}
		}

		public string AdditionalAttribute
		{
			get
			{
				return this.additionalAttribute;
			}
			set
			{
				this.additionalAttribute = value;
			}
		}

		public string Label
		{
			get
			{
				return this.label;
			}
			set
			{
				this.label = value;
			}
		}

		public string DisplayAttribXPath
		{
			get
			{
				return this.displayAttribXpath;
			}
			set
			{
				this.displayAttribXpath = value;
			}
		}

		public string AdditionalDisplayAttribXPath
		{
			get
			{
				return this.additionalDisplayAttribXpath;
			}
			set
			{
				this.additionalDisplayAttribXpath = value;
			}
		}

		#endregion
	}
}
