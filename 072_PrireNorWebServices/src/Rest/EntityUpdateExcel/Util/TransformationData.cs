/*
 * Splits a business-key string into its quoted values by dropping the entity part up to the first
 * comma, then splitting the rest.
 */
using Prirenor.Injection.Attributes;
using System.Text.RegularExpressions;

namespace PrireNor.Web.Services.Rest.EntityUpdateExcel.Util
{
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
	public class TransformationData : ITransformationData
	{
		public string[] GetBusinessKeyValues(string value)
		{
			value = RemoveEntity(value);
			return SepareteAttributes(value);
		}

		public string[] SepareteAttributes(string value)
		{
			// Splitting on "'," removes each closing quote, so the quote is added back to every
			// piece but the last. For example, "'a','b'" gives "'a'" and "'b'".
			string[] businnesKeys = Regex.Split(value, @"',");
			int lastElement = businnesKeys.Length - 1;
			for (int i = 0; i < lastElement; i++)
			{
				businnesKeys[i] = businnesKeys[i].Trim() + "'";
			}
			businnesKeys[lastElement] = businnesKeys[lastElement].Trim();
			return businnesKeys;
		}

		public string RemoveEntity(string value)
		{
			// With no comma, IndexOf returns -1, so nothing is removed.
			var firstComa = value.IndexOf(',');
			return value.Remove(0, firstComa + 1).Trim();
		}
	}
}
