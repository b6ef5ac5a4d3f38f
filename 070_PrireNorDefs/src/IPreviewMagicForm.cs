namespace PrireNor.Defs
{
	/// <summary>
	/// Interface to define the behavior to show a preview of a sepecific element of metadata
	/// </summary>
	public interface IPreviewMagicForm : IEventMagicForm
	{
		
		#region Methods

		/// <summary>
		/// Shows preview of a form
		/// </summary>
		/// <param name="idForm">Form ID</param>
		void PreviewForm(int idForm);

		#endregion
	}
}
