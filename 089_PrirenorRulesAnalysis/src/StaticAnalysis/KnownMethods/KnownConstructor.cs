using System.Collections.Generic;
namespace Prirenor.RulesAnalysis.StaticAnalysis.KnownMethods
{
	/// <summary>
	/// Constructor de un objeto <see cref="KnownConstructor"/>
	/// </summary>
	internal class KnownConstructor
	{
		//nombre de la clase que tiene este constructor
		internal string ClassName { get; set; }

		//número de parametros que requiere este constructor
		internal int ParameterCount { get; set; }

		internal List<KnownParameter> Parameters { get; set; }

		/// <summary>
		/// The list must exist because the table fills it with Parameters = { ... }, which calls
		/// Add on it.
		/// </summary>
		internal KnownConstructor()
		{
			Parameters = new List<KnownParameter>();
		}

		public override string ToString()
		{
			return string.Format("{0}({1})", ClassName, ParameterCount);
		}
	}
}
