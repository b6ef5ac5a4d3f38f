namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.PreconditionItem.Parsers
{
	/// <summary>
	/// class ConditionParserFactory
	/// </summary>
	internal class ConditionParserFactory
	{
		/// <summary>
		/// Create an instance of the Condition Parser for the condition vo sent as a parameter
		/// </summary>
		/// <param name="conditionType"></param>
		public static IConditionParser CreateParser(EConditionType conditionType)
		{
			// Returns null rather than throwing for other types; callers that call through the
			// result must pass only these two.
			switch (conditionType)
			{
				case EConditionType.Normal:
					return new NormalConditionParser();
				
				case EConditionType.OneParameter:
					return new OneParameterConditionParser();

				default:
					return null;
			}
		}
	}
}
