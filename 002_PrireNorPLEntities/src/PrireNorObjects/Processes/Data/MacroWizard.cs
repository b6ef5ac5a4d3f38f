using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Data
{
	/// <summary>
	/// Setup wizard progress per application and workflow.
	/// </summary>
	[TableAttribute("BAMacroWizard", TableContentType.Data)]
	public abstract class MacroWizard
	{
		/// <summary>
		/// Own generated key, separate from the wizard step.
		/// </summary>
		[TypeColumnAttribute("Id")]
		[ColumnAttribute("idMacroWizard", CanBeNull = false)]
		public abstract int Id{get;set;}

		/// <summary>
		/// The application that contains the workflow.
		/// </summary>
		[ColumnAttribute("idApplication", CanBeNull = false)]
		[ReferenceRelationUsedAttribute(true)]
		public abstract Application Application { get; set; }

		/// <summary>
		/// Workflow in which the WizardStep is configured.
		/// </summary>
		[ColumnAttribute("idWorkflow", CanBeNull = false)]
		[ReferenceRelationUsedAttribute(true)]
		public abstract Workflow Workflow { get; set; }

		/// <summary>
		///  INDEX
		/// </summary>
		[ColumnAttribute("idWizardStep", CanBeNull=false)]
		public abstract int WizardStep {get;set;}


		/// <summary>
		///  Indicates if the wizard is the current 
		/// </summary>
		[ColumnAttribute("isCurrent", CanBeNull = false)]
		public abstract bool IsCurrent{get;set;}

		/// <summary>
		///  Represents the user executing the wizard
		/// </summary>
		[ColumnAttribute("userName", CanBeNull = false)]
		public abstract string UserName {get;set;}
	}

}
