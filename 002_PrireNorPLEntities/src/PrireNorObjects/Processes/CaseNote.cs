using System;
using System.ComponentModel;
using PrireNor.PL.PersistenceEngine.Attributes;
using Vision.DA;
using PrireNor.PL.Entities.PrireNorObjects.Rules;
using PrireNor.PL.Entities.PrireNorObjects.Forms;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CCaseNoteXPathDep.VOs;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CCaseNoteFilterDep.VOs;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{
	/// <summary>
	/// CaseNote class provides persistence for a 
	/// CaseNote object
	/// </summary>
	[Table("BACaseNote",TableContentType.Data)]
	public abstract class CaseNote
	{
		#region Member variables

		#endregion

		#region ctor
		/// <summary>
		/// Constructor for a new CASENOTE.
		/// </summary>
		protected CaseNote()
		{
		}
		#endregion

		#region Attributes

		/// <summary>
		/// Gets or sets Id
		/// </summary>
		[Column("idBACaseNote", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int Id { set; get; }
		/// <summary>
		/// Gets or sets Name of the Case note.
		/// </summary>
		[Column("caseNoteName", CanBeNull = false)]
		[TypeColumn("Name")]
		public abstract string Name { set; get; }
        /// <summary>
        /// Gets or sets the Display Name of the Case note.
        /// </summary>
        [Column("caseNoteDisplayName", CanBeNull = false)]
        public abstract string CaseNoteDisplayName { set; get; }
		/// <summary>
		/// Gets or sets the Description of the Case note.
		/// </summary>
		[Column("caseNoteDescription")]
		public abstract string CaseNoteDescription { set; get; }
        /// <summary>
        /// Gets or sets the application.
        /// </summary>
        /// <value>The application.</value>
        [Column("idApplication")]
        [CompositionMultipleRelationOwner(true)]
        public abstract Application Application { set; get; }
        /// <summary>
		/// Gets or sets the case note guid.
		/// </summary>
        [Column("guidBACaseNote", CanBeNull = false)]
		[TypeColumn("Guid")]
		public abstract Guid Guid { set; get; }
		/// <summary>
		/// Gets or sets the Deployment State for the casenote
		/// </summary>
		/// <value>The state of the deployment.</value>
		[Column("dplyBACaseNote", CanBeNull = false)]
		public abstract int DeploymentState { set; get; }
		/// <summary>
		/// Gets or sets the Workflow Class reference.
		/// </summary>
		/// <value>The Workflow Class.</value>
		[Column("idWFClass")]		
		[CompositionMultipleRelationOwner(true)]
		public abstract WorkflowClass WfClass { set; get; }
		/// <summary>
		/// Gets the XPath.
		/// </summary>
		/// <value>The XPath.</value>
		[Column("xPath", CanBeNull = false)]
		public abstract CCaseNoteXPathDepXpathVOWrapper XPath{ get;}
		/// <summary>
		/// Gets or sets the Display Form.
		/// </summary>
		/// <value>The Display Form.</value>		
		[Column("idDisplayForm")]
		[ReferenceRelationUsed(true)]
		public abstract Form DisplayForm { set; get; }
		/// <summary>
		/// Gets or sets the Add Form.
		/// </summary>
		/// <value>The Add Form.</value>
		[Column("idAddForm")]
		[ReferenceRelationUsed(true)]
		public abstract Form AddForm { set; get; }
		/// <summary>
		/// Gets or sets the Edit Form.
		/// </summary>
		/// <value>The Edit Form.</value>
		[Column("idEditForm")]
		[ReferenceRelationUsed(true)]
		public abstract Form EditForm { set; get; }

		/// <summary>
		/// Gets or sets the Add Rule.
		/// </summary>
		/// <value>The Add Rule.</value>
		[ReferenceRelationUsed(true)]
		[Column("idAddRule")]
		public abstract Rule AddRule { set; get; }
		/// <summary>
		/// Gets or sets the Edit Rule.
		/// </summary>
		/// <value>The Edit Rule.</value>
		[ReferenceRelationUsed(true)]
		[Column("idEditRule")]
		public abstract Rule EditRule { set; get; }
		/// <summary>
		/// Gets the Filter.
		/// </summary>
		/// <value>The Filter.</value>
		[Column("Filter")]
		public abstract CCaseNoteFilterDepVOWrapper Filter { get;}
		
		#endregion
	}
}
