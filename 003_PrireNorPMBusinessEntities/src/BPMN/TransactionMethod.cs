namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Contains the possible backup methods that a Transaction Sub-Process can use in case of being aborted.
	/// </summary>
    public enum TransactionMethod
    {
		/// <summary>
		/// Use the current compensation handlers to recover/undo changes.
		/// </summary>
        Compensate,
		/// <summary>
		/// Restore data from a previous data storing based on the current data model.
		/// </summary>
        Store,
		/// <summary>
		/// Restore data from the data image of the data model.
		/// </summary>
        Image
    }
}
