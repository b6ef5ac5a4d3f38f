/*
 * Numbers the mapping-function operations consecutively from 0 to 34; None, at 0, is the default.
 */
using System;

namespace PrireNor.BusinessEntities.Mapping
{
	//Type of operations to be executed by the function
	public enum FunctionOperation
	{
		None = 0,
		Concat = 1,
		ConstantNumber = 2,
		ConstantString = 3,
		XPath = 4,
		EmptyInstance = 5,
		CaseNumber = 6,
		CaseId = 7,
		CaseInfo = 8,
		TodayDateShort = 9,
		TodayDateLong = 10,
		FactFilter = 11,
		FormatNumber = 12,
		FormatDate = 13,
		SortFunction = 14,
		Substring = 15,
		SubstringBefore = 16,
		SubstringAfter = 17,
		StringLength = 18,
		String = 19,
		Constant = 20,
		If_else = 21,
		BusinessKey = 22,
		/// <summary>
		/// Add through Modulus hold consecutive values 23 to 27.
		/// </summary>
		Add = 23,
		Substract = 24,
		Multiply = 25,
		Divide = 26,
		Modulus = 27,
		/// <summary>
		/// Equal through Less hold consecutive values 28 to 32.
		/// </summary>
		Equal = 28,
		Equal_or_greater = 29,
		Equal_or_less = 30,
		Greater = 31,
		Less = 32,
		ProcessAttribs = 33,
		TaskAttribs = 34
	}
}
