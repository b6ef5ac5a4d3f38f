/*
 * Describes, through persistence attributes, how one field placement on a form maps to the Render
 * table: scalar columns, references to other entities and child collections. The class and all its
 * properties are abstract, so a subclass must supply their storage. Render is itself a part owned
 * by a Form through idForm. It owns action, behaviour, validation, ECM metadata and extended rows,
 * each of which points back through an idRender column. Required, editable and visible state are
 * held as references to Rule rows rather than as booleans.
 */
using System;
using System.Collections.Generic;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs;
using PrireNor.PL.Entities.PrireNorObjects.Rules;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces;
using PrireNor.PL.Entities.PrireNorObjects.ECM;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms
{

	/// <summary>
	/// Entity definition for Render table
	/// </summary>
	[Table("Render", TableContentType.Data)]
	public abstract class Render
	{		
	
		#region Atributtes	

		/// <summary>
		/// Primary key, tagged by TypeColumn("Id"); its column name idRender is the one each child
		/// collection below names as its foreign key.
		/// </summary>
		[Column("idRender", CanBeNull=false)]
		[TypeColumn("Id")]
		public abstract int Id
		{
			get;
			set;
		}
		
		/// <summary>
		/// Owner side of the Form composition; because idForm is non-null, a Render row always
		/// belongs to a Form.
		/// </summary>
		[Column("idForm", CanBeNull=false)]
		[CompositionMultipleRelationOwner(true)]
		public abstract Form Form
		{
			get;
			set;
		}
		
		/// <summary>
		/// Attrib and Fact sit on nullable columns, and ReferenceRelationUsed marks them as plain
		/// references rather than owned parts, unlike Form and ButtonInterface.
		/// </summary>
		[Column("idAttrib")]
		[ReferenceRelationUsed(true)]
		
		public abstract PrireNor.PL.Entities.PrireNorObjects.Entities.Attribute Attrib
		{
			get;
			set;
		}
		
		[Column("idFact")]
		[ReferenceRelationUsed(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Entities.Fact Fact
		{
			get;
			set;
		}
		
		[Column("rdrDisplayName")]
		
		public abstract string DisplayName
		{
			get;
			set;
		}
		
		[Column("rdrDescription")]
		
		public abstract string Description
		{
			get;
			set;
		}
		
		[Column("rdrHelpText")]
		
		public abstract string HelpText
		{
			get;
			set;
		}
		
		/// <summary>
		/// Non-null here, whereas RenderGroup.Order and RenderTab.DisplayOrder are nullable, so
		/// every Render carries a display position.
		/// </summary>
		[Column("rdrDisplayOrder", CanBeNull=false)]
		
		public abstract int Order
		{
			get;
			set;
		}
		
		/// <summary>
		/// The rdrType column has the same name as RenderTypeTable's key column, which is how this
		/// reference lines up with that table's Id.
		/// </summary>
		[Column("rdrType", CanBeNull=false)]
		[ReferenceRelationUsed(true)]
		public abstract RenderTypeTable RenderType
		{
			get;
			set;
		}
		
		/// <summary>
		/// Getter only: DisplayForm, Filter and XPath expose wrapper value objects with no setter,
		/// so they cannot be replaced by assignment through this type.
		/// </summary>
		[Column("idDisplayForm")]
		public abstract RenderDisplayFormVoWrapper DisplayForm
		{
			get;
		}
		
		/// <summary>
		/// Required, Editable and Visible are non-null Rule references, so a Render points at a
		/// Rule for each of the three; ButtonRule below is optional.
		/// </summary>
		[Column("rdrRequired", CanBeNull=false)]
		[ReferenceRelationUsed(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Rules.Rule Required
		{
			get;
			set;
		}
		
		[Column("rdrEditable", CanBeNull=false)]
		[ReferenceRelationUsed(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Rules.Rule Editable
		{
			get;
			set;
		}
		
		[Column("rdrVisible", CanBeNull=false)]
		[ReferenceRelationUsed(true)]
		
		public abstract PrireNor.PL.Entities.PrireNorObjects.Rules.Rule Visible
		{
			get;
			set;
		}
		
		/// <summary>
		/// DisplayType, LineBreak, LabelAlign and ValueAlign are raw non-null ints with no enum or
		/// reference, so this class does not restrict their values.
		/// </summary>
		[Column("rdrTypeDisplayField", CanBeNull=false)]
		public abstract int DisplayType
		{
			get;
			set;
		}
		
		[Column("rdrLineBreak", CanBeNull=false)]
		public abstract int LineBreak
		{
			get;
			set;
		}
		
		/// <summary>
		/// Nullable, unlike the other int settings on this class, so a missing value stays distinct
		/// from zero.
		/// </summary>
		[Column("rdrSubmitOnChange")]
		public abstract int? SubmitOnChange
		{
			get;
			set;
		}
		
		/// <summary>
		/// Optional references that place the Render on a RenderTab and inside a RenderGroup.
		/// </summary>
		[Column("idRenderTab")]
		[ReferenceRelationUsed(true)]
		public abstract RenderTab RenderTab
		{
			get;
			set;
		}
		
		[Column("idRenderGroup")]
		[ReferenceRelationUsed(true)]
		public abstract RenderGroup RenderGroup
		{
			get;
			set;
		}
		
		[Column("idDisplayAttrib")]
		[ReferenceRelationUsed(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Entities.Attribute DisplayAttrib
		{
			get;
			set;
		}
		
		[Column("idOrderByAttrib")]
		[ReferenceRelationUsed(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Entities.Attribute OrderByAttrib
		{
			get;
			set;
		}
		
		[Column("filterAttrib")]
		
		public abstract RenderFilterVoWrapper Filter
		{
			get;
		}
		
		/// <summary>
		/// Secondary identifier tagged as the Guid column; it is non-null, like the Guid on each
		/// entity here.
		/// </summary>
		[Column("guidRender", CanBeNull=false)]
		[TypeColumn("Guid")]
		public abstract Guid Guid
		{
			get;
			set;
		}
		
		[Column("rdrLabelAlign", CanBeNull=false)]
		
		public abstract int LabelAlign
		{
			get;
			set;
		}
		
		[Column("rdrValueAlign", CanBeNull=false)]
		
		public abstract int ValueAlign
		{
			get;
			set;
		}
		
		[Column("idButtonRule")]
		[ReferenceRelationUsed(true)]
		
		public abstract PrireNor.PL.Entities.PrireNorObjects.Rules.Rule ButtonRule
		{
			get;
			set;
		}
		
		[Column("idScopeItemDef")]
		[ReferenceRelationUsed(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Scopes.ScopeItemDefinition ScopeItemDefinition
		{
			get;
			set;
		}
		
		/// <summary>
		/// Non-null deployment state; each of these Render and UserField entities has one under a
		/// dply-prefixed column.
		/// </summary>
		[Column("dplyRender", CanBeNull=false)]
		public abstract int DeploymentState
		{
			get;
			set;
		}
		
		[Column("XPATH")]
		public abstract RenderXPathVoWrapper XPath
		{
			get;
		}
		
		/// <summary>
		/// Marked as a composition part of this Render, not a plain reference like the Rule and
		/// Attribute links above.
		/// </summary>
		[Column("idButtonInterface")]
		[CompositionSingleRelationPart(true)]
		
		public abstract InterfaceInstance ButtonInterface
		{
			get;
			set;
		}

		#endregion

		#region Relationships

		
		/// <summary>
		/// Each child list names idRender as its foreign key; RenderAction, RenderBehaviour and
		/// RenderValidation declare that column with the matching owner attribute.
		/// </summary>
		[CompositionMultipleRelationParts(true,"idRender")]
		public abstract List<PrireNor.PL.Entities.PrireNorObjects.ECM.ECMMetaData> ECMMetaDataList
		{
			get;
			set;
		}


			
		[CompositionMultipleRelationParts(true,"idRender")]
		public abstract List<RenderAction> RenderActionList
		{
			get;
			set;
		}


			
		[CompositionMultipleRelationParts(true,"idRender")]
		public abstract List<RenderBehaviour> RenderBehaviourList
		{
			get;
			set;
		}


		
		/// <summary>
		/// Single part joined through the same idRender column as the key, so one RenderExtended
		/// row at most is modelled per Render.
		/// </summary>
		[Column("idRender")]
		[CompositionSingleRelationPart(true)]
		
		public abstract RenderExtended RenderExtended
		{
			get;
			set;
		}


			
		[CompositionMultipleRelationParts(true,"idRender")]
		public abstract List<RenderValidation> RenderValidationList
		{
			get;
			set;
		}


		#endregion

	}

}
