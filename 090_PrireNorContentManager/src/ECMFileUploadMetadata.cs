/*
 * Serializable holder for one upload metadata entry: its id, an XPath string and an untyped value.
 * It has plain getters and setters and does no validation, so a null or any object type is
 * accepted as the value.
 */
using System;

namespace PrireNor.ContentManager{
	[Serializable]
	public class ECMFileUploadMetadata {
		private string metadataId ;
		private string xpath ;
		private object value ;
		
		public string getMetadataId()
		{
			return this.metadataId;
		}
		public void setMetadataId(string metadataId)
		{
			this.metadataId = metadataId;
		}

		public string getXpath()
		{
			return this.xpath;
		}
		public void setXpath(string xpath)
		{
			this.xpath = xpath;
		}

		public object getValue()
		{
			return this.value;
		}
		public void setValue(object value)
		{
			this.value = value;
		}
	}
}
