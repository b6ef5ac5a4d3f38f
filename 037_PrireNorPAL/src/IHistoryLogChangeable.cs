using PrireNor.PAL.historylog;

namespace PrireNor.PAL
{
	/// <summary>
	/// Lets an object apply a logged scope action to itself.
	/// </summary>
	public interface IHistoryLogChangeable
	{
		/// <summary>
		/// Applies the changes arised by an scope action.
		/// </summary>
		/// <param name="action">The scope action.</param>
		void applyChange(ScopeAction action);
	}
}
