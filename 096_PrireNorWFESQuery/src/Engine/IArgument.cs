/*
 * A search argument that writes its SQL text into the given StringBuilder.
 */
using System.Text;
using Prirenor.DA;

namespace PrireNor.WFES.Query.Engine
{
	internal interface IArgument
	{
		void Resolve(StringBuilder builder, IDatabaseConstants dbProperties, EOperatorType previousOperator, IParameterManager paramInfo, bool excludeDiacritics);
	}
}
