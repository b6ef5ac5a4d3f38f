/*
 * Event arguments that carry one settable item of any type T, marked serializable and derived from
 * EventArgsBase.
 */
namespace PrireNor.PM.BusinessEntities.EventArgs
{
	using System;
	using Common;

	[Serializable]
	public class ItemEventArgs<T> : EventArgsBase
	{
		#region Constructors

		/// <summary>
		/// Leaves Item at default(T), such as null for reference types, until it is set.
		/// </summary>
		public ItemEventArgs() { }

		public ItemEventArgs(T item)
		{
			Item = item;
		}

		#endregion Constructors

		#region Properties

		[Cloneable(CloneType.CopyReference)]
		public T Item { get; set; }

		#endregion Properties
	}
}
