using System;

using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.PreconditionItem.Interfaces;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.PreconditionItem
{
	/// <summary>
	/// class NormalConditionItem
	/// </summary>
	[Serializable]
	public class NormalConditionItem : IConditionItem
	{
		#region Variables

		/// <summary>
		/// The constructor fills all three members, so a fresh item never has null arguments or
		/// operator.
		/// </summary>
		protected OperatorItem oOperator;
		protected ArgumentItem argument1;
		protected ArgumentItem argument2;

		#endregion
		#region Properties

		/// <summary>
		/// Argument1 for this condition vo
		/// </summary>
		public ArgumentItem Argument1
		{
			get
			{
				return this.argument1;
			}
			set
			{
				this.argument1 = value;
			}
		}

		/// <summary>
		/// Argument2 for this condition vo
		/// </summary>
		public ArgumentItem Argument2
		{
			get
			{
				return this.argument2;
			}
			set
			{
				this.argument2 = value;
			}
		}

		/// <summary>
		/// Operator
		/// </summary>
		public OperatorItem Operator
		{
			get
			{
				return this.oOperator;
			}
			set
			{
				this.oOperator = value;
			}
		}

		/// <summary>
		/// Type of the condition NormalConditionVO=1. 
		/// </summary>
		public EConditionType ConditionTypeValue
		{
			// Fixed per class; serialization picks its parser from this value, and the XML writes
			// it as conditionType 1.
			get
			{
				return EConditionType.Normal;
			}
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public NormalConditionItem()
		{
			// Defaults exist so a newly created condition can be filled field by field or
			// serialized directly.
			this.argument1 = new ArgumentItem();
			this.oOperator = new OperatorItem();
			this.argument2 = new ArgumentItem();
		}

		#endregion
	}
}
