/*
 * Immutable transfer object that pairs a CMIS status value with the name of the user who has the
 * object checked out; the constructor fixes both and exposes them read-only.
 */
using PrireNor.Defs;

namespace PrireNor.ContentManager {

	/// <summary>
	/// Class that represents an status transfer object
	/// </summary>
	public class CECMStatusTO {

		private CECMCMISStatus.ECMCMISStatus _Status;
		private string _CheckedOutByUser;

		public CECMStatusTO(CECMCMISStatus.ECMCMISStatus Status, string CheckedOutByUser) {
			this._Status = Status;
			this._CheckedOutByUser = CheckedOutByUser;
		}

		public string CheckedOutByUser {
			get {
				return _CheckedOutByUser;
			}
		}

		public CECMCMISStatus.ECMCMISStatus Status {
			get {
				return _Status;
			}
		}
	}
}
