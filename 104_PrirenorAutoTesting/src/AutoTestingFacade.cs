/*
 * Exposes the test performer to callers through one façade: each public method stores the given
 * options on the performer and then calls its matching build or run method. The constructor
 * subscribes to all seven performer events and re-raises them through the façade's own events.
 * Test and scenario start/complete events pass the façade as sender, while the other handlers pass
 * on the performer's sender. A scenario failure is first rewritten into a fuller error text. If no
 * one listens to ScenarioFailed during a daily build, the failure is thrown as an exception
 * instead.
 */
namespace Prirenor.AutoTesting
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Text;

    using global::Prirenor.AutoTesting.Scenario;
    using global::Prirenor.AutoTesting.Scenario.Model;
    using global::Prirenor.AutoTesting.Scenario.Model.ExecutionOptions;
    using global::Prirenor.AutoTesting.Scenario.Model.TestEventArgs;
    using global::Prirenor.Injection.Attributes;

    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    [ExcludeFromCodeCoverage]
    internal class AutoTestingFacade : IAutoTestingFacade
    {
        /// <summary>
        /// Holds the options for the next build or run, so every public method assigns Options
        /// right before the call that reads them.
        /// </summary>
        private readonly ITestPerformer _performer;

        public event EventHandler<TestEventArgs> TestStarted;

        public event EventHandler<TestEventArgs> TestCompleted;

        public event EventHandler<ScenarioEventArgs> ScenarioStarted;

        public event EventHandler<ScenarioEventArgs> ScenarioFailed;

        public event EventHandler<ScenarioEventArgs> ScenarioCompleted;

        public event EventHandler<RequestEventArgs> RequestCompleted;

        public event EventHandler<RequestEventArgs> RequestFailed;

        public AutoTestingFacade(ITestPerformer performer)
        {
            // The handlers are attached once here and never detached, so the performer holds a
            // reference to this instance for as long as it lives.
            _performer = performer;
            _performer.TestStarted += OnTestStarted;
            _performer.TestCompleted += OnTestCompleted;
            _performer.ScenarioStarted += OnScenarioStarted;
            _performer.ScenarioCompleted += OnScenarioCompleted;
            _performer.ScenarioFailed += OnScenarioFailed;
            _performer.RequestCompleted += OnRequestCompleted;
            _performer.RequestFailed += OnRequestFailed;
        }

        public void BuildAllScenarios(OptionsModel options)
        {
            _performer.Options = options;
            _performer.BuildAllScenarios();
        }

        public string BuildScenario(ScenarioHeaderModel header, string data, OptionsModel options)
        {
            _performer.Options = options;
            return _performer.BuildScenario(header, data);
        }

        public void RunAllScenarios(string testFilesPath, OptionsModel options)
        {
            _performer.Options = options;
            _performer.RunAllScenarios(testFilesPath);
        }

        public void RunScenario(string[] scenarios, OptionsModel options)
        {
            _performer.Options = options;
            _performer.RunScenario(scenarios);
        }

        protected virtual void OnTestStarted(object sender, TestEventArgs e)
        {
            // Copying the delegate to a local first means a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            EventHandler<TestEventArgs> handler = TestStarted;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnTestCompleted(object sender, TestEventArgs e)
        {
            EventHandler<TestEventArgs> handler = TestCompleted;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnScenarioStarted(object sender, ScenarioEventArgs e)
        {
            EventHandler<ScenarioEventArgs> handler = ScenarioStarted;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnScenarioCompleted(object sender, ScenarioEventArgs args)
        {
            EventHandler<ScenarioEventArgs> handler = ScenarioCompleted;
            if (handler != null)
            {
                // Unlike the three handlers above, this passes the performer's sender on rather
                // than this façade.
                handler(sender, args);
            }
        }

        protected virtual void OnScenarioFailed(object sender, ScenarioEventArgs args)
        {
            // Builds a block that starts with a blank line and then lists the error, host and
            // scenario name, with case details for process scenarios and the exception text at the
            // end.
            StringBuilder message = new StringBuilder();
            message.AppendLine();
            message.AppendLine("ERROR: ");
            message.AppendLine(args.Error);
            message.AppendLine("Host: " + args.Host);
            message.AppendLine("Scenario Name: " + args.Name);
            if (args.Type == ScenarioType.Process)
            {
                // A zero IdCase is printed as UNDEFINED; otherwise it is formatted with the
                // invariant culture, so 1234 always reads "IdCase: 1234".
                message.AppendLine(string.Format("IdCase: {0}", args.IdCase == 0 ? "UNDEFINED" : args.IdCase.ToString(CultureInfo.InvariantCulture)));
                message.AppendLine(string.Format("RadNumber: {0}", string.IsNullOrEmpty(args.RadNumber) ? "UNDEFINED" : args.RadNumber));
            }

            message.AppendLine(Utils.CreateErrorMessage(args.Exception));
            // Replaces the original error on the shared args, so every ScenarioFailed subscriber
            // sees the expanded text.
            args.Error = message.ToString();

            EventHandler<ScenarioEventArgs> handler = ScenarioFailed;
            if (handler != null)
            {
                handler(sender, args);
                // When someone is subscribed, the failure counts as handled and nothing is thrown,
                // whatever the execution type.
                return;
            }

            // With no subscriber, only a daily build stops with an exception; other execution
            // types let the failure pass silently.
            if (args.ExecutionType == ExecutionType.DailyBuild)
            {
                message.AppendLine("Error Message: " + Utils.CreateErrorMessage(args.Exception));
                throw new Exception(message.ToString());
            }
        }

        protected virtual void OnRequestCompleted(object sender, RequestEventArgs args)
        {
            EventHandler<RequestEventArgs> handler = RequestCompleted;
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        protected virtual void OnRequestFailed(object sender, RequestEventArgs args)
        {
            EventHandler<RequestEventArgs> handler = RequestFailed;
            if (handler != null)
            {
                handler(sender, args);
            }
        }
    }
}
