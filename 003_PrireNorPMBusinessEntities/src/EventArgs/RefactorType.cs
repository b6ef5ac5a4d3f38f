using System;

namespace PrireNor.PM.BusinessEntities.EventArgs
{
	/// <summary>
	/// An enumeration that contains the possible refactors that can be applied 
	/// to nodes (BPMN elements) in the process diagram.
	/// </summary>
	public enum RefactorType
	{
		/// <summary>
		/// Embedded sub-process to a reusable sub-process.
		/// </summary>
		EmbeddedToReusableSubProcess,
		/// <summary>
		/// The two selected tasks to an embedded sub-process.
		/// </summary>
		TasksToEmbeddedSubProcess 
	}
}
