using System.Linq;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Data
{
	/// <summary>
	/// Persistent class to control the execution of a split branch
	/// </summary>
	[TableAttribute("SplitExitCounter", TableContentType.Data)]
    public abstract class SplitExitCounter
	{
		/// <summary>
		/// idWorkitem: The same of the workitem related with the split located in the current sequence.
		/// 
		/// Stores the number of exits take from the first split located in sequence in a bifurcation.
		/// This class is where the Join in BAMConvert get the information to makes the decision and wait 
		/// for the executing of each branch.
		/// </summary>
		[TypeColumnAttribute("Id")]
		[ColumnAttribute("idWorkItem", CanBeNull=false)]
		public abstract int idWorkItem{get;set;}

		/// <summary>
		/// The exit count that has the workitem related with the split
		/// </summary>
		[ColumnAttribute("exitCount", CanBeNull = false)]
		public abstract int exitCount { get; set; }
	}

}
