/*
 * Abstract mapping for the Form metadata table, covering one form's display texts, JavaScript,
 * Guid, flags, version and deployment state. A Form is marked as composition owner of its
 * FormClass and ScopeDefinition. It holds its Render parts in a list matched through the idForm
 * column. FormParentVersion is a reference to another Form row.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms
{
	[TableAttribute(@"Form", PrireNor.PL.PersistenceEngine.Attributes.TableContentType.Metadata)]
	public abstract class Form {
		[ColumnAttribute(@"idForm", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int Id { get; set; }
		[ColumnAttribute(@"frmDisplayName", CanBeNull = false)]
		public abstract string DisplayName { get; set; }
		[ColumnAttribute(@"frmDescription")]
		public abstract string Description { get; set; }
		[ColumnAttribute(@"frmHelpText")]
		public abstract string HelpText { get; set; }
		[ColumnAttribute(@"frmJS")]
		public abstract string JavaScript { get; set; }
		[ColumnAttribute(@"guidForm", CanBeNull = false)]
		[TypeColumn("Guid")]
		public abstract Guid Guid { get; set; }
		/// <summary>
		/// These nullable bools can be null when the column is empty, unlike IsAdministrable and
		/// the non-nullable flags below.
		/// </summary>
		[ColumnAttribute(@"IsWizard")]
		public abstract bool? IsWizard { get; set; }
		[ColumnAttribute(@"frmPromptUsrConf")]
		public abstract bool? NeedUserConfirmation { get; set; }
		[ColumnAttribute(@"frmTimestamp")]
		public abstract DateTime? frmTimestamp { get; set; }
		[ColumnAttribute(@"frmVersion")]
		public abstract string Version { get; set; }
		[ColumnAttribute(@"idFormClass", CanBeNull = false)]
		[CompositionMultipleRelationOwner(true)]
		public abstract FormClass FormClass { get; set; }
		[ColumnAttribute(@"idFormParentVersion")]
		[ReferenceRelationUsed(true)]
		public abstract Form FormParentVersion { get; set; }
		/// <summary>
		/// DeploymentState is a raw int from dplyForm; this class defines no named values for it.
		/// </summary>
		[ColumnAttribute(@"dplyForm", CanBeNull = false)]
		public abstract int DeploymentState { get; set; }
		[ColumnAttribute(@"IsAdministrable", CanBeNull = false)]
		public abstract bool IsAdministrable { get; set; }
		/// <summary>
		/// RenderDisplayFormManagerVo reads IsReusable when a render's type id is 23.
		/// </summary>
		[ColumnAttribute(@"IsReusable", CanBeNull = false)]
		public abstract bool IsReusable { get; set; }
		[ColumnAttribute(@"qfSearchAllUsers", CanBeNull = false)]
		public abstract bool SearchAllUsers { get; set; }
		[ColumnAttribute(@"isQueryForm", CanBeNull = false)]
		public abstract bool IsQueryForm { get; set; }
		[ColumnAttribute(@"idScopeDef")]
		[CompositionMultipleRelationOwner(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Scopes.ScopeDefinition ScopeDefinition { get; set; }
		/// <summary>
		/// RenderList has no ColumnAttribute; its parts are found through the idForm column on the
		/// Render side.
		/// </summary>
		[CompositionMultipleRelationParts(true, @"idForm")]
		public abstract System.Collections.Generic.List<Render> RenderList { get; set; }
	}
}
