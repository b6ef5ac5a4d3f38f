/*
 * Computes one constant arrival rate for a workflow: the number of its closed cases created in the
 * requested window, divided by the number of range units that the window spans. Prepare builds the
 * same window query as the arrival profile, but asks the database for a single COUNT. CreateModel
 * reads that count and gets the unit count from the solver chosen by the range text. It then packs
 * the count, the unit count and their quotient into a single data point.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Prirenor.DA;
using Prirenor.Injection.Factories;
using Newtonsoft.Json;

namespace Prirenor.DataStore.DataMartServices
{
internal class ConstantUserDistribution : ParameterBase, IParameterSolver
{
    /// <summary>
    /// COUNT without GROUP BY yields exactly one row, and CreateModel relies on that when it reads
    /// Rows[0].
    /// </summary>
    internal const string Query =
        "SELECT COUNT(c.casCreationDate) as countCases FROM BADSCLOSEDCASES c WHERE 1=1 AND c.guidWorkflow = @processGuid AND c.casCreationDate > @dateFrom AND c.casCreationDate < @dateTo";

    private readonly ITimeRangeFactory _timeRangeFactory;

    public ConstantUserDistribution(IConfigurationService configurationService,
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
        // One day is added so that the strict < bound includes cases created on the To day.
        var dateTo = Convert.ToDateTime(userDistribution.TimeLapse.To, CultureInfo.InvariantCulture).AddDays(1);
        query.Params.Add(new QueryParam("@processGuid", Prirenor.DA.Defs.EDataType.Guid, 36, idProcess));
        query.Params.Add(new QueryParam("@dateFrom", Prirenor.DA.Defs.EDataType.DateTime, 8, dateFrom));
        query.Params.Add(new QueryParam("@dateTo", Prirenor.DA.Defs.EDataType.DateTime, 8, dateTo));
        return query;
    }

    protected override ISimulationParameterModel CreateModel(DataTable data, IParameterFilters filters)
    {
        // Converting the count to double lets the later division keep its fraction.
        var casualValue = Convert.ToDouble(data.Rows[0]["countCases"], CultureInfo.InvariantCulture);
        var userDistributionParameter = filters.GetUserDistributionParameters();
        var dateFrom = Convert.ToDateTime(userDistributionParameter.TimeLapse.From, CultureInfo.InvariantCulture);
        // This bound must match Prepare's bound, so that the unit count covers the same span that
        // was queried.
        var dateTo = Convert.ToDateTime(userDistributionParameter.TimeLapse.To, CultureInfo.InvariantCulture).AddDays(1);
        Enum.TryParse(userDistributionParameter.TimeLapse.Range, true, out TimeRange timeRange);
        var timeRangeSolver = _timeRangeFactory.GetInstance(timeRange);
        // The factory picks the solver from the range text, and that solver decides what one unit
        // is: days, 30-day months, hours and so on.
        var timeRangeOcurrences = timeRangeSolver.GetTimeRangeOcurrences(dateFrom, dateTo);
        return new ConstantUserDistributionModel
        {
            Process = userDistributionParameter.Process.Guid,
            Discrete = userDistributionParameter.Discrete,
            TimeParameters = new TimeParameters
            {
                Range = userDistributionParameter.TimeLapse.Range,
                DateFrom = userDistributionParameter.TimeLapse.From,
                DateTo = userDistributionParameter.TimeLapse.To,
                DataPoints = new List<IDataPoint>()
                {
                    new DataPointConstant()
                    {
                        // If From and To are one calendar day apart, the added day makes the span
                        // two days, so a day range gives 2 units and 10 cases give a probability
                        // of 5 per day.
                        Cases = casualValue,
                        RangeOcurrence = timeRangeOcurrences,
                        Probability = casualValue / timeRangeOcurrences
                    }
                }
            }
        };
    }
}
}
