/*
 * Describes an array reached through a context variable whose elements are treated as one
 * parameter type; ToString prints ContextVariable.ArrayName[ParameterType].
 */
namespace Prirenor.RulesAnalysis.StaticAnalysis.KnownMethods
{
	internal class KnownArray
	{
		internal string ContextVariable { get; set; }
		internal string ArrayName { get; set; }
		internal KnownParameterType ParameterType { get; set; }
		internal KnownArray()
		{
		}

		public override string ToString()
		{
			return string.Format("{0}.{1}[{2}]", ContextVariable, ArrayName, ParameterType);
		}
	}
}
