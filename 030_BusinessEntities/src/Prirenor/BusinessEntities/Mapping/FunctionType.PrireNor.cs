using System;

namespace PrireNor.BusinessEntities.Mapping
{
	//Type of operation to be performed in the function
	public enum FunctionType
	{
		/// <summary>
		/// None is 0 and is the default of an unset field.
		/// </summary>
		None = 0,
		Constant = 1,
		CommonOperator = 2,
		SpecialOperation = 3,
		TodayDate = 4
	}
}
