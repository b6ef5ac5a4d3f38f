/*
 * Turns a normal two-argument condition item into its XML fragment and lists its arguments. Both
 * methods throw on null and require the item to be a NormalConditionItem, throwing
 * InvalidCastException otherwise. As a result, a one-parameter item passed here fails instead of
 * being written with a missing argument. getXML writes argument 1, the operator and argument 2, in
 * that order, inside a condition element with conditionType 1, using ArgumentParser and
 * OperatorParser for the inner parts.
 */
using System;
using System.Collections;

using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.PreconditionItem.Interfaces;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.PreconditionItem.Parsers
{
	/// <summary>
	/// Class NormalConditionParser
	/// </summary>
	[Serializable]
	public class NormalConditionParser : IConditionParser
	{
		/// <summary>
		/// Get Arguments
		/// </summary>
		/// <param name="normalConditionVO"></param>
		public ArrayList getArguments(IConditionItem normalConditionVO)
		{
			if (normalConditionVO == null)
			{
				throw new ArgumentNullException("normalConditionVO is null");
			}

			// cast the condition item to a normal condition item.
			NormalConditionItem normalCondition = normalConditionVO as NormalConditionItem;

			if (normalCondition == null)
			{
				throw new InvalidCastException("Must be NormalConditionVO");
			}

			// The list holds exactly two entries, Argument1 then Argument2, in that order.
			ArrayList arguments = new ArrayList();
			arguments.Add(normalCondition.Argument1);
			arguments.Add(normalCondition.Argument2);
			return arguments;
		}

		/// <summary>
		/// get XML Description
		/// </summary>
		/// <param name="normalConditionVO"></param>
		public string getXML(IConditionItem normalConditionVO)
		{
			if (normalConditionVO == null)
			{
				throw new ArgumentNullException("normalConditionVO is null");
			}

			// cast the condition item to a normal condition item.
			NormalConditionItem normalCondition = normalConditionVO as NormalConditionItem;

			if (normalCondition == null)
			{
				throw new InvalidCastException("Must be NormalConditionVO");
			}

			ArgumentParser argumentParser = new ArgumentParser();
			OperatorParser operatorParser = new OperatorParser();

			// The child order here is what PreconditionCodeParser reads back by position, as
			// ChildNodes[0], [1] and [2], so reordering these lines would swap the arguments on
			// load.
			string strCode = "<condition conditionType=\"1\">";
			strCode += argumentParser.getXML(normalCondition.Argument1);
			strCode += operatorParser.getXML(normalCondition.Operator);
			strCode += argumentParser.getXML(normalCondition.Argument2);
			strCode += "</condition>";
			return strCode;
		}
	}
}
