/*
 * Builds the source table query text from pvTable.
 */
namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal interface ISourceTableGenerator
    {
        string GetSourceTableQuery(string pvTable);
    }
}
