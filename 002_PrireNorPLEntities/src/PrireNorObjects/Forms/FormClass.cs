/*
 * Abstract mapping for the FormClass metadata table. It gives a group of forms a name and a Guid,
 * plus an optional entity, a scope definition and a FormType constant.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms
{
	[TableAttribute(@"FormClass", PrireNor.PL.PersistenceEngine.Attributes.TableContentType.Metadata)]
	public abstract class FormClass {
		/// <summary>
		/// Id, Name and Guid are each tagged with a TypeColumn role, in addition to their column
		/// names.
		/// </summary>
		[TypeColumn("Id")]
		[ColumnAttribute(@"idFormClass", CanBeNull = false)]
		public abstract int Id { get; set; }
		[ColumnAttribute(@"frmClsName", CanBeNull = false)]
		[TypeColumn("Name")]
		public abstract string Name { get; set; }
		[TypeColumn("Guid")]
		[ColumnAttribute(@"guidFormClass", CanBeNull = false)]
		public abstract Guid Guid { get; set; }
		[ColumnAttribute(@"idEnt")]
		[ReferenceRelationUsed(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Entities.Entity Entity { get; set; }
		/// <summary>
		/// frmClsType references the FormType constant table, so it resolves to System_Form (1) or
		/// User_Form (2).
		/// </summary>
		[ColumnAttribute(@"frmClsType")]
		[ReferenceRelationUsed(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Forms.Constant.FormType frmClsType { get; set; }
		[ColumnAttribute(@"idScopeDef")]
		[ReferenceRelationUsed(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Scopes.ScopeDefinition ScopeDefinition { get; set; }
		[ColumnAttribute(@"isScopeForm", CanBeNull = false)]
		public abstract bool IsScopeForm { get; set; }
		/// <summary>
		/// DeploymentState is a raw int from dplyFormClass with no named values defined here.
		/// </summary>
		[ColumnAttribute(@"dplyFormClass", CanBeNull = false)]
		public abstract int DeploymentState { get; set; }
	}
}
