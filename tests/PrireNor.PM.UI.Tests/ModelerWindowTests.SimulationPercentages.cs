/*
 * Checks the percentage converter on one participant holding one user task. The test gives the
 * participant's process statistics and one result row for the participant and one for the task. It
 * runs UpdateElementResults once, then reads each row's PercentageValues, compared to 6 decimal
 * places.
 */
using System.Globalization;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Simulation.Results;
using PrireNor.PM.UI.Simulation.RTD.Presenter;
using PrireNor.PM.UI.Simulation.RTD.PresentationModel;
using Xunit;

namespace PrireNor.PM.UI.Tests
{
    /// <summary>The simulation results' bars: each element's figure as a percentage of its process's.</summary>
    public partial class ModelerWindowTests
    {
        [Fact]
        public void AnElementsAverageTimeIsAPercentageOfItsProcesssAverageTime()
        {
            // A process of 10 tokens that took 40 on average (400 in all); its task took 10 on average (100 in all).
            var participant = new Participant { Process = new Process() };
            var task = new UserTask();
            participant.Process.FlowElements.Add(task);
            var process = new ProcessStatistics { Element = participant, NumberOfTokensStarted = 10, AverageTime = 40, TotalTime = 400 };
            var results = new RTDResultsModel();
            // Writes each figure as a current-culture string and stores the row in
            // results.ResultValues under the element's id, then returns it so its percentages can
            // be read after the conversion.
            System.Func<System.Guid, double, double, ElementResultsValues> row = (id, average, total) =>
            {
                var values = new ElementResultsValues { ElementId = id };
                values.Values["AverageTime"] = average.ToString(CultureInfo.CurrentCulture);
                values.Values["TotalTime"] = total.ToString(CultureInfo.CurrentCulture);
                results.ResultValues[id] = values;
                return values;
            };
            ElementResultsValues processRow = row(participant.Id, 40, 400), taskRow = row(task.Id, 10, 100);

            new PercentageConverter().UpdateElementResults(process, results);

            // The process row measured against its own statistics: 40 of 40 gives 100.
            Assert.Equal(100, processRow.PercentageValues["AverageTime"], 6);
            // 10 of the process's 40 average gives 25, and 100 of its 400 total gives 25 too.
            Assert.Equal(25, taskRow.PercentageValues["AverageTime"], 6);
            Assert.Equal(25, taskRow.PercentageValues["TotalTime"], 6);
        }
    }
}
