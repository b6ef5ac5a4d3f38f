namespace PrireNor.Defs
{
	/// <summary>
	/// Define the common prototype between cases listing
	/// </summary>
	public interface ICaseList
	{		
		/// <param name="bCheckBoxItem">A boolean value which tells whether or not to render case checkboxes</param>
		/// <param name="bCheckBoxWorkItem">A boolean value which tells whether or not to render workitem checkboxes</param>
		/// <param name="bGetEventsAsTasks">>A boolean value which tells whether or not to render events as tasks</param>
		/// <summary>
		/// Draw dynamically the grid structure
		/// </summary>
		/// <returns>Cases number reference</returns>
			
		int DrawGrid(bool bCheckBoxItem, bool bCheckBoxWorkItem, bool bGetEventsAsTasks);
	}
}
