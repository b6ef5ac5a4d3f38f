using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.Commons.DependencyInjection.Applications;
using PrireNor.Commons.DependencyInjection.DependencyInjector;
using PrireNor.Commons.DependencyInjection.Modules;
using PrireNor.PM.BusinessLogic.Util.BPSim;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter.Mappers;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter.WebBrowserEventHandling;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.View;
using Prirenor.Injection.ServiceLocator;
using Xunit;

namespace PrireNor.PM.UI.Controls.Tests
{
    /// <summary>
    /// The simulation editors as the modeler's injector builds them (007's BPSimUIControlsModule
    /// registers 008's simulation namespace), with the business logic's simulation facade faked.
    /// </summary>
    public class SimulationEditors : Prirenor.Injection.Registration.IApplication
    {
        public SimulationEditors(ICalendarsEditorViewFactory calendarsEditors)
        {
            CalendarsEditors = calendarsEditors;
        }

        public ICalendarsEditorViewFactory CalendarsEditors { get; private set; }

        public class Builder : IApplicationBuilder<SimulationEditors>, IModule
        {
            public List<IModule> GetApplicationModules() { return new List<IModule> { this }; }

            public void Configure(IBinder binder)
            {
                binder.RegisterDefaultInterfaceImplementations(typeof(DurationMapper).Assembly, "PrireNor.PM.UI.Controls.Simulation")
                      .RegisterInstance(typeof(ISimulationUtilFacade), Fake<ISimulationUtilFacade>.Create((method, args) => Guid.NewGuid().ToString(), out _))
                      .RegisterType(typeof(SimulationEditors));
            }
        }
    }

    /// <summary>
    /// The simulation editors' mappers (internal to 008, so reached by reflection): what the resources
    /// and calendars editors hand back is written into the scenario as the editors' Ok does.
    /// </summary>
    public class SimulationTests
    {
        private static readonly Assembly Controls = typeof(DurationMapper).Assembly;

        private static object Create(string typeName)
        {
            return Activator.CreateInstance(Controls.GetType("PrireNor.PM.UI.Controls.Simulation." + typeName, true), true);
        }

        private static object Call(object target, string method, params object[] args)
        {
            try
            {
                return target.GetType().GetMethod(method).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>
        /// The resources editor's page answers with JSON (a quantity per resource and calendar);
        /// its values are written into the active scenario.
        /// </summary>
        private static void SaveResources(Scenario scenario, string json)
        {
            object values = JsonConvert.DeserializeObject(json, Controls.GetType("PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.PresentationModel.Values.ResourcesSimulationParametersValue", true));
            Call(Create("ResourcesEditor.Presenter.Mappers.ViewModelToBPSimResourcesMapper"), "UpdateResources", scenario, values);
        }

        [Fact]
        public void AQuantityTypedForAResourceIsKeptInTheScenario()
        {
            // A resource whose parameters hold its role but no quantity yet.
            var scenario = new Scenario();
            var clerk = new ElementParameters { ElementRef = "clerk", ResourceParameters = new ResourceParameters() };
            scenario.ElementParameters.Add(clerk);

            SaveResources(scenario, "{ResourcesAvailabilityValues:[{ResourceId:'clerk',CalendarsValues:[{CalendarId:'__DEFAULT__CALENDAR__',Quantity:'3'}]}],ResourcesCostsValues:[]}");

            var quantity = (NumericParameter)Assert.Single(clerk.ResourceParameters.Quantity.Items);
            Assert.Equal(3, quantity.Value);
            Assert.Null(quantity.ValidFor);

            // Two calendars: the quantity of the first is cleared, the second gets one.
            var night = new ElementParameters { ElementRef = "night", ResourceParameters = new ResourceParameters { Quantity = new Parameter() } };
            night.ResourceParameters.Quantity.Items.Add(new NumericParameter { ValidFor = "cal1", Value = 2, ValueSpecified = true });
            scenario.ElementParameters.Add(night);

            SaveResources(scenario, "{ResourcesAvailabilityValues:[{ResourceId:'night',CalendarsValues:[{CalendarId:'cal1',Quantity:''},{CalendarId:'cal2',Quantity:'5'}]}],ResourcesCostsValues:[]}");

            Assert.Contains(night, scenario.ElementParameters);
            quantity = (NumericParameter)Assert.Single(night.ResourceParameters.Quantity.Items);
            Assert.Equal("cal2", quantity.ValidFor);
            Assert.Equal(5, quantity.Value);
        }

        [Fact]
        public void ACalendarRequestedInOneOpenEditorIsAddedOnlyThere()
        {
            var locator = ServiceLocatorInstance.Instance.Injector;
            SimulationEditors editors = ApplicationFactory.Instance.BuildApplication(new SimulationEditors.Builder());
            ServiceLocatorInstance.Instance.Injector = locator;
            var first = editors.CalendarsEditors.Create();
            var second = editors.CalendarsEditors.Create();
            try
            {
                // Two calendars editors are open on scenarios without calendars.
                foreach (var editor in new[] { first, second })
                {
                    editor.Presenter.Initialize();
                    editor.Presenter.PresentationModel.Calendars = new List<Prirenor.PM.BusinessEntities.Simulation.BPSim.Calendar>();
                    editor.Presenter.Refresh();
                }

                // The first editor's page asks for a new calendar (window.external.AddNewCalendar()).
                var page = (WebBrowser)((Control)first).Controls[0];
                ((CalendarsEvents)page.ObjectForScripting).AddNewCalendar();
                first.Presenter.UpdateModel();
                second.Presenter.UpdateModel();

                Assert.Single(first.Presenter.PresentationModel.Calendars);
                Assert.Empty(second.Presenter.PresentationModel.Calendars);
            }
            finally
            {
                first.Dispose();
                second.Dispose();
            }
        }

        [Theory]
        [InlineData("FREQ=YEARLY;BYMONTH=3", "FREQ=YEARLY;BYMONTHDAY=1;BYMONTH=3")]
        [InlineData("FREQ=YEARLY;BYMONTHDAY=15;BYMONTH=6", "FREQ=YEARLY;BYMONTHDAY=15;BYMONTH=6")]
        [InlineData("FREQ=YEARLY;INTERVAL=2;BYDAY=2TU;BYMONTH=5", "FREQ=YEARLY;INTERVAL=2;BYDAY=2TU;BYMONTH=5")]
        public void AYearlyRuleIsSavedForItsOwnMonth(string rule, string saved)
        {
            object mapper = Create("CalendarsEditor.Presenter.Mappers.YearlyRecurrenceMapper");

            // As the calendars editor shows a stored rule and writes it back on Ok.
            object shown = Call(mapper, "ToPresentationModel", rule);

            Assert.Equal(saved, Call(mapper, "ToBusinessModel", shown));
        }

        [Fact]
        public void CalendarDatesAreWrittenInTheGregorianCalendarWhateverTheCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Thai's default calendar is the Buddhist one (2024 is 2567 there).
            Thread.CurrentThread.CurrentCulture = new CultureInfo("th-TH");
            try
            {
                object mapper = Create("CalendarsEditor.Presenter.Mappers.RecurrenceRangeMapper");
                object range = Call(mapper, "ToPresentationModel", "FREQ=DAILY;UNTIL=20241231T170000");

                Assert.Equal(";UNTIL=20241231T170000", Call(mapper, "ToBusinessModel", range));

                // A new range offers an until date a month from now, read back as it is saved.
                range = Call(mapper, "ToPresentationModel", "");
                object until = range.GetType().GetProperty("UntilDateTime").GetValue(range);
                Assert.Equal(DateTime.Now.AddMonths(1).Year.ToString(CultureInfo.InvariantCulture), until.GetType().GetProperty("Year").GetValue(until));

                // The event's end (DTEND) is its start plus the chosen duration.
                Assert.Equal("20240101T083000", new DurationMapper().GetEndDate("20240101T080000", "30m"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
