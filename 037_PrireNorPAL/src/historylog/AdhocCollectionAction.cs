/*
 * Records an adhoc collection change for a business key and attribute. The change is flagged as
 * either an addition or a removal.
 */
using System;

namespace PrireNor.PAL.historylog
{
	[Serializable]
	public class AdhocCollectionAction : AdhocAttributeAction
	{
		private bool _delete;

		public AdhocCollectionAction()
		{ }

		/// <summary>
		/// The old value passed to the base is always null.
		/// </summary>
		public AdhocCollectionAction(string businessKey, string attributeName, object value, bool delete)
			: base(businessKey, attributeName, value, null)
		{
			this._delete = delete;
		}

		public bool Delete
		{
			get
			{
				return this._delete;
			}
			set
			{
				this._delete = value;
			}
		}
	}
}
