using System.Collections.Generic;

using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.PreconditionItem.Interfaces;
using PrireNor.PL.Entities.Interfaces;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.VOs
{
	/// <summary>
	/// Class CPreconditionDepVO
	/// </summary>
	public class CPreconditionDepVO : IValueObject
	{
		#region Variables

		private List<IConditionItem> _conditions;
		private int _conditionsOperator;
		private string _rootElement = "";

		#endregion
		#region Properties

		/// <summary>
		/// List of IConditionItem. Represents conditions for the precondition.
        /// </summary>
		public List<IConditionItem> Conditions
		{
			get
			{
				return _conditions;
			}
		}

		/// <summary>
		/// Conditions operator
		/// </summary>
		public int ConditionsOperator
		{
			get
			{
				return _conditionsOperator;
			}
		}

		/// <summary>
		/// Root Element
		/// </summary>
		public string RootElement
		{
			get
			{
				return _rootElement;
			}
		}

		#endregion
		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="code">code</param>
		/// <param name="rootElement">rootElement</param>
		/// <param name="conditionsOperator">conditionsOperator</param>
		/// <param name="conditions">The conditions of the precondition.</param>
		public CPreconditionDepVO(string code, string rootElement, int conditionsOperator, List<IConditionItem> conditions)
		{
			// The list is stored as passed, not copied, so later changes to it show through
			// Conditions.
			this._conditions = conditions;
			this._rootElement = rootElement;
			this._conditionsOperator = conditionsOperator;
		}

		#endregion
	}
}
