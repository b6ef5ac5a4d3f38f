/*
 * A template for parameter solvers. GetData calls the subclass's Prepare to build a query, runs it
 * through a data provider, and hands the result table to the subclass's CreateModel.
 */
using System.Data;
using Prirenor.DA;

namespace Prirenor.DataStore.DataMartServices
{
internal abstract class ParameterBase
{
    /// <summary>
    /// No constructor here sets this field, so each subclass must assign it before GetData runs;
    /// otherwise Execute has no service to ask for a provider.
    /// </summary>
    protected IConfigurationService _configurationService;

    protected abstract QuerySentence Prepare(IParameterFilters filters);
    protected abstract ISimulationParameterModel CreateModel(DataTable data, IParameterFilters filters);

    public ISimulationParameterModel GetData(IParameterFilters filters, CConfiguration configuration)
    {
        var query = Prepare(filters);
        // The table name passed here is the one Execute reads back from the result set.
        var dataResult = Execute(query, "data", configuration);
        return CreateModel(dataResult, filters);
    }

    /// <summary>
    /// Asks the configuration service for a provider on every call, binds every parameter in order,
    /// runs the query into a table named tableName, and returns that table.
    /// </summary>
    protected DataTable Execute(QuerySentence sentence, string tableName, CConfiguration configuration)
    {
        var dp = _configurationService.GetDataProvider(configuration);
        foreach (var item in sentence.Params)
        {
            dp.AddParameter(item.Name, item.DataType, item.Size, item.Value);
        }
        var result = dp.RunQuery(sentence.Query, tableName);
        return result.Tables[tableName];
    }
}
}
