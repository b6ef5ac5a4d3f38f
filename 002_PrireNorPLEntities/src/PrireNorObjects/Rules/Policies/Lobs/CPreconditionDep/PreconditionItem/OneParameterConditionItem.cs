/*
 * Holds a condition made of a single argument and an operator, with no second argument. It reports
 * its type as OneParameter, so it is paired with the one-parameter parser when written back. The
 * constructor fills both fields with fresh empty items, so the properties return non-null items
 * until a caller replaces them.
 */
using System;

using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.PreconditionItem.Interfaces;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.PreconditionItem
{
	/// <summary>
	/// class OneParameterConditionItem
	/// </summary>
	[Serializable]
	public class OneParameterConditionItem : IConditionItem
	{
		#region Variables

		protected OperatorItem oOperator;
		protected ArgumentItem argument1;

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
		/// Type of the condition OneParameterConditionItem=2. 
		/// </summary>
		public EConditionType ConditionTypeValue
		{
			get
			{
				// ConditionParserFactory switches on this fixed value when the item is serialized
				// back to XML.
				return EConditionType.OneParameter;
			}
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public OneParameterConditionItem()
		{
			this.argument1 = new ArgumentItem();
			this.oOperator = new OperatorItem();
		}

		#endregion
	}
}
