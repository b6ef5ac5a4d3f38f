/*
 * Two ISourceTableGenerator choices: None contributes no source table text, and OpenOnly returns
 * the given table text unchanged.
 */
namespace PrireNor.Analysis.ClientFacade.Reports
{
    class None : ISourceTableGenerator
    {
        public string GetSourceTableQuery(string pvTable)
        {
            return string.Empty;
        }
    }

    class OpenOnly : ISourceTableGenerator
    {
        public string GetSourceTableQuery(string pvTable)
        {
            return pvTable;
        }
    }
}
