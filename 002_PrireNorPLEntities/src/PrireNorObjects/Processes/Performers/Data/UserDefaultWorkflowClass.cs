using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Data
{
	/// <summary>
	/// Stores the relation between an user and a workflow class as the
	/// default workflow class that defines the user entry point in the menu.
	/// </summary>
	[TableAttribute("BAUserDefaultWfClass", TableContentType.Data)]
	public abstract class UserDefaultWorkflowClass
	{
		/// <summary>
		/// Gets or sets the identifier of the user.
		/// </summary>
		[Column("idUser", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract Int32 idUser { get; set; }

		/// <summary>
		/// Gets or sets the identifier of the workflow class that the user
		/// has defined as his default one. 
		/// </summary>
		/// <value>
		/// An <see cref="System.Int32"/> that identifies the workflow class.
		/// </value>
		[Column("idWfClass", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract Int32 idWfClass { get; set; }

		/// <summary>
		/// Gets or sets the identifier of the organization for which this
		/// relation is configured.
		/// </summary>
		/// <value>
		/// An <see cref="System.Int32"/> that identifies the organization.
		/// </value>
		[Column("idOrganization", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract Int32 idOrganization { get; set; }
	}
}
