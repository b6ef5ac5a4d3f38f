/*
 * Holds the settings for one repository target: the ECM configuration plus a folder id and a
 * document type id, each a plain read/write property with no checks.
 */
namespace PrireNor.ContentManager {

	public class CECMRepositoryConfiguration {
		private CECMConfiguration _ECMConfiguration;
		private string _FolderId;
		private string _DocumentTypeId;

		public CECMConfiguration ECMConfiguration {
			get {
				return _ECMConfiguration;
			}
			set {
				_ECMConfiguration = value;
			}
		}

		public string FolderId {
			get {
				return _FolderId;
			}
			set {
				_FolderId = value;
			}
		}

		public string DocumentTypeId {
			get {
				return _DocumentTypeId;
			}
			set {
				_DocumentTypeId = value;
			}
		}
	}
}
