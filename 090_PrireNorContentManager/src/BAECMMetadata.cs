/*
 * Holds one metadata record as plain mutable state: a numeric key, a name, a metadata identifier,
 * a render id and an XPath string. Each is read and written through get/set method pairs that do
 * no validation or conversion.
 */
namespace PrireNor.ContentManager {
	public class BAECMMetadata {

		#region Variables

		int idBAECMMetadata;
		string metadaName;
		string metadataId;
		int idRender;
		/// <summary>
		/// The XPath is stored as given; nothing in this class evaluates it.
		/// </summary>
		string xpath;

		#endregion

		public int getIdBAECMMetadata() {
			return idBAECMMetadata;
		}

		public void setIdBAECMMetadata(int idBAECMMetadata) {
			this.idBAECMMetadata = idBAECMMetadata;
		}

		public string getMetadaName() {
			return metadaName;
		}

		public void setMetadaName(string metadaName) {
			this.metadaName = metadaName;
		}

		public string getMetadataId() {
			return metadataId;
		}

		public void setMetadataId(string metadataId) {
			this.metadataId = metadataId;
		}

		public int getIdRender() {
			return idRender;
		}

		public void setIdRender(int idRender) {
			this.idRender = idRender;
		}

		public string getXpath() {
			return xpath;
		}

		public void setXpath(string xpath) {
			this.xpath = xpath;
		}


	}
}
