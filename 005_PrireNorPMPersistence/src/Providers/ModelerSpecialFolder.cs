namespace PrireNor.PM.Persistence.Providers
{
	/// <summary>
	/// Define the modeler special folder
	/// </summary>
	public enum ModelerSpecialFolder
	{
		/// <summary>
		/// Modeler Actions folder
		/// </summary>
		Actions,

		/// <summary>
		/// Modeler Attachments folder
		/// </summary>
		Attachments,

		/// <summary>
		/// Modeler Artifacts folder
		/// </summary>
		Artifacts,

		/// <summary>
		/// Modeler Category folder
		/// </summary>
		Categories,

		/// <summary>
		/// Modeler custom artifact images folder
		/// </summary>
		CustomArtifactImages,

		/// <summary>
		/// Modeler Default user folder
		/// </summary>
		DefaultUser,

		/// <summary>
		/// Modeler Diagram folder
		/// </summary>
		Diagram,

		/// <summary>
		/// Modeler Documentation folder
		/// </summary>
		Documentation,

		/// <summary>
		/// Modeler header Footer images folder
		/// </summary>
		HeaderFooterImages,

		/// <summary>
		/// Modeler artifacts images folder
		/// </summary>
		ImageArtifactImages,

		/// <summary>
		/// Modeler notifications folder
		/// </summary>
		Notifications,

		/// <summary>
		/// Modeler participants folder
		/// </summary>
		Participants,

		/// <summary>
		/// Modeler temporary files folder
		/// </summary>
		TempModelFiles,

		/// <summary>
		/// Modeler users folder
		/// </summary>
		Users
	}
}
