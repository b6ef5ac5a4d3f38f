/*
 * Builds a histogram of arrival shares for a workflow. It counts cases per period and turns each
 * period's count into its percentage of all cases. It then totals the cases of the periods whose
 * percentage falls in each 5-point band. The query and date handling match the arrival profile;
 * only CreateModel differs, and it returns points labelled by band rather than by period.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Prirenor.DA;
using Prirenor.Injection.Factories;
using Newtonsoft.Json;

namespace Prirenor.DataStore.DataMartServices
{
internal class SampleArrivalProfileUserDistribution : ParameterBase, IParameterSolver
{
    internal const string Query = "SELECT c.casCreationDate as casCreationDate FROM BADSCLOSEDCASES c WHERE 1=1 AND c.guidWorkflow = @processGuid AND c.casCreationDate > @dateFrom AND c.casCreationDate < @dateTo";

    private readonly ITimeRangeFactory _timeRangeFactory;

    public SampleArrivalProfileUserDistribution(IConfigurationService configurationService,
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
        // One day is added so that the strict < bound covers the whole To day.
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
        // The range text is matched ignoring case, and the parse result is not checked.
        Enum.TryParse(userDistributionParameter.TimeLapse.Range, true, out TimeRange timeRange);
        var timeRangeSolver = _timeRangeFactory.GetInstance(timeRange);
        var groupResults = timeRangeSolver.GetGroupedDataCount(data, dateFrom, dateTo, "casCreationDate");
        // With no rows, totalCases is zero and no probability bands are produced.
        var totalCases = groupResults.Sum(groupModel => groupModel.Count);
        // Percentages: counts of 2, 3 and 5 give a total of 10 and shares of 20, 30 and 50.
        var dataPoints = groupResults.Select(groupModel => new DataPointArrival
            {
                Cases = groupModel.Count,
                RangeOcurrence = groupModel.Label, Probability = (double) groupModel.Count / totalCases * 100
            }).Cast<IDataPoint>()
            .ToList();
        // DefaultIfEmpty keeps Max from throwing when there are no periods; the loop below then
        // never runs.
        var maxProbability = dataPoints.Select(point => ((DataPointArrival)point).Probability).DefaultIfEmpty(0).Max();
        var sampleDataPoints = new List<IDataPoint>();
        // Bands start at 0 and step by 5 while they stay below the largest share, so a maximum of
        // 50 gives ten bands, from 0 to 5 through 45 to 50.
        for (var i = 0; i < maxProbability; i+= 5)
        {
            // The filter lambda below reads this copy of the band start.
            var currentBucket = i;
            // A band takes shares above its start and up to its end. In the example, 20 falls in
            // the 15 to 20 band and adds 2 cases, while bands that hold no share get 0 cases.
            var cases = dataPoints.Cast<DataPointArrival>().Where(dataPoint =>
                dataPoint.Probability > currentBucket && dataPoint.Probability <= currentBucket + 5).Sum(arrival => arrival.Cases);
            var dataPoint = new DataPointSample
            {
                Cases = cases,
                RangeOcurrence = $"{i} to {i + 5}"
            };
            sampleDataPoints.Add(dataPoint);
        }
        
        // The band list replaces the per-period points, so the output carries case totals per
        // band, not per period.
        return new ConstantUserDistributionModel()
        {
            Process = userDistributionParameter.Process.Guid,
            Discrete = userDistributionParameter.Discrete,
            TimeParameters = new TimeParameters
            {
                Range = userDistributionParameter.TimeLapse.Range, DateFrom = userDistributionParameter.TimeLapse.From, DateTo = userDistributionParameter.TimeLapse.To,
                DataPoints = sampleDataPoints
            }
        };
    }
}
}
