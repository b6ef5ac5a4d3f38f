/*
 * Processes a value for a data type under the given culture information.
 */
using Prirenor.DA.Defs;

namespace PrireNor.WFES.Query.Engine
{
    internal interface IQueryValuesParser
	{
        object ProcessValue(CultureInformation cultureInformation, object value, EDataType dataType);
	}
}
