using System;

//<remarks>19-Dic-2012. Clase que contiene la información del parámetro conocido.</remarks>
namespace Prirenor.RulesAnalysis.StaticAnalysis.KnownMethods
{
	internal class KnownParameter
	{
		/// <summary>
		/// Equals -1000, the same value as KnownMethod.SELF_REFERENCE.
		/// </summary>
		internal const Int32 CONTEXT_PARENT = KnownMethod.SELF_REFERENCE;

		/// <summary>
		/// The context rule belongs to the current XPath expression itself. So... Lets say we've a simple expression such as: <LegalNumbers>
		/// when we're growing the tree the parent of <LegalNumbers> will be equal to CONTEXT_RULE
		/// </summary>
		internal const Int32 CONTEXT_RULE = -1001;

		internal Int32 Position { get; set; }
		internal KnownParameterType Type { get; set; }
		/// <summary>
		/// Null when the table gives none, as for plain XPath and Entity parameters.
		/// </summary>
		internal Nullable<Int32> ContextPosition { get; set; }
	}
}
