/*
 * Holds the source table name, column names and condition that dimension definitions share.
 */
namespace PrireNor.Analysis.ClientFacade.Reports
{
    abstract class DimensionDefinitionBase
    {
        public string TableName { get; set; }
        public string[] Columns { get; set; }
        public string Condition { get; set; }
    }
}
