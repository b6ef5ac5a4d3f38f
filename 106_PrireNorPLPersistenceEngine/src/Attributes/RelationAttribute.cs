/*
 * Describes how a property or field links to another entity. An abstract base stores the
 * association type, a foreign-key flag and a cardinality. Four abstract subclasses each fix the
 * type to Aggregation, Agrupation, Composition or Reference and add a role. Each sealed leaf fixes
 * its role and cardinality in its constructor, so users choose only the foreign-key flag and, on
 * some leaves, a key string. Cardinality and Role have no setters and keep the leaf's choice,
 * while Type and IsForeignKey stay writable through named arguments.
 */
using System;

namespace PrireNor.PL.PersistenceEngine.Attributes
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple= false)]
	public abstract class RelationAttribute : Attribute
	{
		private bool _isForeignKey;
		/// <summary>
		/// Set from the intermediate subclass's constant; the public setter can later replace it,
		/// and Role is not updated with it.
		/// </summary>
		private AssociationType _type;
		private AssociationCardinality _cardinality;

		public bool IsForeignKey
		{
			get { return _isForeignKey; }
			set { _isForeignKey = value; }
		}

		public AssociationType Type
		{
			get { return _type; }
			set { _type = value; }
		}

		/// <summary>
		/// Read-only, so the Single or Multiple value chosen by the leaf constructor is fixed for
		/// the attribute's life.
		/// </summary>
		public AssociationCardinality Cardinality
		{
			get { return _cardinality; }
		}

		/// <summary>
		/// Protected, so only subclasses construct it; each intermediate class passes its own
		/// AssociationType and forwards the flag and cardinality from its leaf.
		/// </summary>
		protected RelationAttribute(AssociationType type, bool isForeignKey, AssociationCardinality cardinality)
		{
			_type = type;
			_isForeignKey =isForeignKey;
			_cardinality = cardinality;
		}
	}

	#region	AggregationRelationAttributes
		
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple= false)]
	public abstract class AggregationRelationAttribute : RelationAttribute
	{
		/// <summary>
		/// Holds Owner or Parts, set once by the leaf constructor.
		/// </summary>
		private AggregationAssociationRole _role;

		public AggregationAssociationRole Role
		{
			get { return _role; }
		}
	
		/// <summary>
		/// Fixes Type to Aggregation and leaves role and cardinality to the four leaves below.
		/// </summary>
		protected AggregationRelationAttribute(bool isForeignKey, AggregationAssociationRole role, AssociationCardinality cardinality) 
			: base(AssociationType.Aggregation, isForeignKey, cardinality)
		{
			_role = role;
		}
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple= false)]
	public sealed class AggregationSingleRelationOwnerAttribute : AggregationRelationAttribute
	{
		private string _ownerKey;

		public string OwnerKey
		{
			get { return _ownerKey; }
		}

		/// <summary>
		/// Owner side of a single aggregation; ownerKey is stored as passed, with no check for null
		/// or empty text.
		/// </summary>
		public AggregationSingleRelationOwnerAttribute(bool isForeignKey, string ownerKey)
			:base(isForeignKey, AggregationAssociationRole.Owner, AssociationCardinality.Single)
		{
			_ownerKey =ownerKey;
		}

	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple= false)]
	public sealed class AggregationSingleRelationPartAttribute : AggregationRelationAttribute
	{
		/// <summary>
		/// Part side of a single aggregation; it takes no key string, because the key is on the
		/// owner leaf instead.
		/// </summary>
		public AggregationSingleRelationPartAttribute(bool isForeignKey)
			:base(isForeignKey, AggregationAssociationRole.Parts, AssociationCardinality.Single)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple= false)]
	public sealed class AggregationMultipleRelationOwnerAttribute : AggregationRelationAttribute
	{
		/// <summary>
		/// Owner side of a multiple aggregation; here the key string is carried by the parts
		/// attribute as PartKey instead.
		/// </summary>
		public AggregationMultipleRelationOwnerAttribute(bool isForeignKey)
			:base(isForeignKey, AggregationAssociationRole.Owner, AssociationCardinality.Multiple)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple= false)]
	public sealed class AggregationMultipleRelationPartsAttribute : AggregationRelationAttribute
	{
		private string _partKey;

		public string PartKey
		{
			get { return _partKey; }
		}

		/// <summary>
		/// Parts side of a multiple aggregation; partKey is kept as given.
		/// </summary>
		public AggregationMultipleRelationPartsAttribute(bool isForeignKey, string partKey)
			:base(isForeignKey, AggregationAssociationRole.Parts, AssociationCardinality.Multiple)
		{
			_partKey= partKey;
		}
	}

	#endregion AggregationRelationAttributes

	#region AgrupationRelationAttributes
		
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple= false)]
	public abstract class AgrupationRelationAttribute : RelationAttribute
	{
		private AgrupationAssociationRole _role;

		public AgrupationAssociationRole Role
		{
			get { return _role; }
		}
	
		/// <summary>
		/// Fixes Type to Agrupation; unlike the other families, both of its leaves use Multiple
		/// cardinality, with the roles Parent and Childs.
		/// </summary>
		protected AgrupationRelationAttribute(bool isForeignKey, AgrupationAssociationRole role, AssociationCardinality cardinality) 
			: base(AssociationType.Agrupation, isForeignKey, cardinality)
		{
			_role = role;
		}
	}
	
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple= false)]
	public sealed class AgrupationRelationParentAttribute : AgrupationRelationAttribute
	{
		/// <summary>
		/// Parent side takes only the foreign-key flag; its cardinality is Multiple, the same as
		/// the Childs side.
		/// </summary>
		public AgrupationRelationParentAttribute(bool isForeignKey)
			:base(isForeignKey, AgrupationAssociationRole.Parent, AssociationCardinality.Multiple)
		{
		}
	}
	
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple= false)]
	public sealed class AgrupationRelationChildsAttribute : AgrupationRelationAttribute
	{
		private string _childKey;

		public string ChildKey
		{
			get { return _childKey; }
		}

		/// <summary>
		/// Childs side keeps childKey as passed, so the key string lives on this side of the
		/// grouping.
		/// </summary>
		public AgrupationRelationChildsAttribute(bool isForeignKey, string childKey)
			:base(isForeignKey, AgrupationAssociationRole.Childs, AssociationCardinality.Multiple)
		{
			_childKey= childKey;
		}
	}

	#endregion AgrupationRelationAttributes

	#region CompositionRelationAttributes
		
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple= false)]
	public abstract class CompositionRelationAttribute : RelationAttribute
	{
		private CompositionAssociationRole _role;

		public CompositionAssociationRole Role
		{
			get { return _role; }
		}
	
		/// <summary>
		/// Mirrors the aggregation family leaf for leaf, with the same keys and cardinalities; only
		/// Type and the role enum differ.
		/// </summary>
		protected CompositionRelationAttribute(bool isForeignKey, CompositionAssociationRole role, AssociationCardinality cardinality) 
			: base(AssociationType.Composition, isForeignKey, cardinality)
		{
			_role = role;
		}
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple= false)]
	public sealed class CompositionSingleRelationOwnerAttribute : CompositionRelationAttribute
	{
		private string _ownerKey;

		public string OwnerKey
		{
			get { return _ownerKey; }
		}

		/// <summary>
		/// ownerKey is kept as passed, as in the aggregation owner leaf.
		/// </summary>
		public CompositionSingleRelationOwnerAttribute(bool isForeignKey, string ownerKey)
			:base(isForeignKey, CompositionAssociationRole.Owner, AssociationCardinality.Single)
		{
			_ownerKey =ownerKey;
		}

	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple= false)]
	public sealed class CompositionSingleRelationPartAttribute : CompositionRelationAttribute
	{
		public CompositionSingleRelationPartAttribute(bool isForeignKey)
			:base(isForeignKey, CompositionAssociationRole.Parts, AssociationCardinality.Single)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple= false)]
	public sealed class CompositionMultipleRelationOwnerAttribute : CompositionRelationAttribute
	{
		public CompositionMultipleRelationOwnerAttribute(bool isForeignKey)
			:base(isForeignKey, CompositionAssociationRole.Owner, AssociationCardinality.Multiple)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple= false)]
	public sealed class CompositionMultipleRelationPartsAttribute : CompositionRelationAttribute
	{
		private string _partKey;

		public string PartKey
		{
			get { return _partKey; }
		}

		/// <summary>
		/// Same shape as the aggregation parts leaf; partKey is stored unchecked.
		/// </summary>
		public CompositionMultipleRelationPartsAttribute(bool isForeignKey, string partKey)
			:base(isForeignKey, CompositionAssociationRole.Parts, AssociationCardinality.Multiple)
		{
			_partKey= partKey;
		}
	}

	#endregion CompositionRelationAttributes

	#region ReferenceRelationAttributes
		
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple= false)]
	public abstract class ReferenceRelationAttribute : RelationAttribute
	{
		private ReferenceAssociationRole _role;

		public ReferenceAssociationRole Role
		{
			get { return _role; }
		}
	
		protected ReferenceRelationAttribute(bool isForeignKey, ReferenceAssociationRole role, AssociationCardinality cardinality) 
			: base(AssociationType.Reference, isForeignKey, cardinality)
		{
			_role = role;
		}
	}
	
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple= false)]
	public sealed class ReferenceRelationUsedAttribute : ReferenceRelationAttribute
	{
		/// <summary>
		/// Used role with Single cardinality and no key string; it is the only leaf of the
		/// reference family.
		/// </summary>
		public ReferenceRelationUsedAttribute(bool isForeignKey)
			:base(isForeignKey, ReferenceAssociationRole.Used, AssociationCardinality.Single)
		{
		}
	}
	#endregion ReferenceRelationAttributes
}
