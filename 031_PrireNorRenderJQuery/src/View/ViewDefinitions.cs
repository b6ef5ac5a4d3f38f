/*
 * Shared attribute-name constants for view controls; because they are const, their values are
 * compiled into the code that uses them, so changing one requires recompiling that code.
 */
using System;

namespace PrireNor.Render.JQuery.View
{
	public class ViewDefinitions
	{
		#region Attributes
		public const String LEFT_XPATH_ATTRIBUTE = "leftXpath";
		public const String RIGHT_XPATH_ATTRIBUTE = "rightXpath";
		public const String LEFT_FACT_NAME_ATTRIBUTE = "leftFactName";
		public const String RIGHT_FACT_NAME_ATTRIBUTE = "rightFactName";
		public const String VALUE_ATTRIBUTE = "value";
		public const String ID_ATTRIBUTE = "id";
		#endregion
	}
}
