using System;
using System.Collections;

using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.PreconditionItem.Interfaces;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.PreconditionItem.Parsers
{
	/// <summary>
	/// Class OneParameterConditionParser
	/// </summary>
	[Serializable]
	public class OneParameterConditionParser : IConditionParser
	{
		/// <summary>
		/// Get Arguments
		/// </summary>
		/// <param name="conditionVO"></param>
		public ArrayList getArguments(IConditionItem conditionVO)
		{
			// Rejects null and any item of another condition type.
			if (conditionVO == null)
			{
				throw new ArgumentNullException("conditionVO is null");
			}

			// cast the condition item to a one parameter condition item.
			OneParameterConditionItem condition = conditionVO as OneParameterConditionItem;

			if (condition == null)
			{
				throw new InvalidCastException("Must be OneParameterConditionVO");
			}

			// Always exactly one entry.
			ArrayList arguments = new ArrayList();
			arguments.Add(condition.Argument1);
			return arguments;
		}

		/// <summary>
		/// get XML Description
		/// </summary>
		/// <param name="conditionVO"></param>
		public string getXML(IConditionItem conditionVO)
		{
			if (conditionVO == null)
			{
				throw new ArgumentNullException("conditionVO is null");
			}

			// cast the condition item to a one parameter condition item.
			OneParameterConditionItem condition = conditionVO as OneParameterConditionItem;

			if (condition == null)
			{
				throw new InvalidCastException("Must be OneParameterConditionVO");
			}

			// Child order argument then operator is positional: the loader reads ChildNodes 0 and
			// 1 by index.
			string strCode = "<condition conditionType=\"2\" >";
			ArgumentParser argumentParser = new ArgumentParser();
			OperatorParser operatorParser = new OperatorParser();
			strCode += argumentParser.getXML(condition.Argument1);
			strCode += operatorParser.getXML(condition.Operator);
			strCode += "</condition>";
			return strCode;
		}

	}
}
