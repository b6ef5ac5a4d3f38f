/*
 * Pairs an output column's path with its header title; the title stays null for columns built from
 * a query definition.
 */
namespace PrireNor.WFES.Query.Facade.Services
	{
	internal class OutputInfo
		{
		public string XPath;
		public string Title;
		}
	}
