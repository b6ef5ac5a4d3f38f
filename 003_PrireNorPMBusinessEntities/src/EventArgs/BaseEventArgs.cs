using System;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.EventArgs {	
	/// <summary>
	/// Abstract class representing an even args.
	/// All custom event args should inherit from this class.
	/// It provides the clone and CopyFrom methods for values copy.
	/// </summary>
	public abstract class BaseEventArgs : System.EventArgs, ICopiable, ICloneable {
		#region Methods
		/// <summary>
		/// Returns one clone of the current executing object.
		/// </summary>
		/// <returns>clone object</returns>
		public abstract object Clone();		
		#endregion

		#region Constructor & Destructor
		/// <summary>
		/// Default constructor.
		/// </summary>
		protected BaseEventArgs() {
		}

		/// <summary>
		/// Copies the prototype as the object attributes.
		/// </summary>
		/// <param name="prototype">new object attributes</param>
		protected BaseEventArgs(BaseEventArgs prototype) {			
			//Copy values.			
			this.CopyFrom(prototype);
		}		
		#endregion		

		#region ICopiable Members

		/// <summary>
		/// Copies new values for this element.
		/// </summary>
		/// <param name="obj">new values</param>
		public virtual void CopyFrom(object obj) {
		}
		#endregion
	}
}
