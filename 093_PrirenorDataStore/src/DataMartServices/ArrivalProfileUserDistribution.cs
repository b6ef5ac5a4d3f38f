/*
 * Counts the closed cases of one workflow per calendar period and returns the counts as a list of
 * arrival data points. GetData in the base class calls Prepare to build the parameterised query,
 * runs it, and passes the raw creation dates to CreateModel. CreateModel asks the time-range
 * factory for the solver that matches the requested range and lets that solver group and count the
 * rows. Both methods parse the filter dates the same way, so the bounds used for grouping match
 * the query's bounds.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using Prirenor.DA;
using Prirenor.Injection.Factories;
using Newtonsoft.Json;

namespace Prirenor.DataStore.DataMartServices
{
internal class ArrivalProfileUserDistribution : ParameterBase, IParameterSolver
{
    internal const string Query = "SELECT c.casCreationDate as casCreationDate FROM BADSCLOSEDCASES c WHERE 1=1 AND c.guidWorkflow = @processGuid AND c.casCreationDate > @dateFrom AND c.casCreationDate < @dateTo";

    private readonly ITimeRangeFactory _timeRangeFactory;

    public ArrivalProfileUserDistribution(IConfigurationService configurationService,
        ITimeRangeFactory timeRangeFactory)
    {
        _configurationService = configurationService;
        _timeRangeFactory = timeRangeFactory;
    }

    protected override QuerySentence Prepare(IParameterFilters filters)
    {
        var query = new QuerySentence(Query);
        var userDistribution = filters.GetUserDistributionParameters();
        var idProcess = new Guid(userDistribution.Process.Guid);
        var dateFrom = Convert.ToDateTime(userDistribution.TimeLapse.From, CultureInfo.InvariantCulture);
        // Adding a day turns a To date at midnight into midnight of the next day, so the strict <
        // in the query still counts cases created on the To day itself.
        var dateTo = Convert.ToDateTime(userDistribution.TimeLapse.To, CultureInfo.InvariantCulture).AddDays(1);
        query.Params.Add(new QueryParam("@processGuid", Prirenor.DA.Defs.EDataType.Guid, 36, idProcess));
        query.Params.Add(new QueryParam("@dateFrom", Prirenor.DA.Defs.EDataType.DateTime, 8, dateFrom));
        query.Params.Add(new QueryParam("@dateTo", Prirenor.DA.Defs.EDataType.DateTime, 8, dateTo));
        return query;
    }

    protected override ISimulationParameterModel CreateModel(DataTable data, IParameterFilters filters)
    {
        var userDistributionParameter = filters.GetUserDistributionParameters();
        var dateFrom = Convert.ToDateTime(userDistributionParameter.TimeLapse.From, CultureInfo.InvariantCulture);
        var dateTo = Convert.ToDateTime(userDistributionParameter.TimeLapse.To, CultureInfo.InvariantCulture).AddDays(1);
        // The range text is matched ignoring case, and the parse result is not checked, so text
        // that matches no TimeRange member leaves timeRange at the enum's default value.
        Enum.TryParse(userDistributionParameter.TimeLapse.Range, true, out TimeRange timeRange);
        var timeRangeSolver = _timeRangeFactory.GetInstance(timeRange);
        // Each group becomes one data point: Cases holds the group's count and the label holds its
        // year, month and day, while Probability stays at zero.
        var groupResults = timeRangeSolver.GetGroupedDataCount(data, dateFrom, dateTo, "casCreationDate");
        return new ConstantUserDistributionModel()
        {
            Process = userDistributionParameter.Process.Guid,
            Discrete = userDistributionParameter.Discrete,
            TimeParameters = new TimeParameters
            {
                Range = userDistributionParameter.TimeLapse.Range, DateFrom = userDistributionParameter.TimeLapse.From, DateTo = userDistributionParameter.TimeLapse.To,
                DataPoints = groupResults.Select(item => new DataPointArrival
                {
                    Cases = item.Count,
                    RangeOcurrence = item.Label, Probability = 0
                }).ToList<IDataPoint>()
            }
        };
    }
}
}
