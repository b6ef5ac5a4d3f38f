using System;

namespace PrireNor.Render.JQuery.Model.Response.Ajax
{
	/// <summary>
	/// This class is used to transmit general information in some action invoked 
	/// </summary>
	[Serializable()]
	internal class AddRelationResponseVO : ResponseContextVO
	{
		#region Properties
		/// <summary>
		/// The id of the zero id in the stack of this response
		/// </summary>
		private long _idEntityContext;

		/// <summary>
		/// The id of the zero id in the stack of this response
		/// </summary>
		public long IdEntityContext {
			get { return this._idEntityContext; }
			set { this._idEntityContext = value; }
		}
		#endregion
	}
}
