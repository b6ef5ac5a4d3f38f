/*
 * Writes RPA provider log lines at error, info or warning level, gated by a Tracer and written
 * through a trace strategy. TraceStrategyBuilder picks between the cloud and on-premise strategies
 * declared here. Each message carries RpaTraceProperties holding its level and provider name. Both
 * strategies name files after the provider plus an underscore and the local date as yyyyMMdd; the
 * on-premise one also places them in a per-provider folder.
 */
using PrireNor.Defs.Traces;
using Prirenor.Trace;
using System;
using System.IO;

namespace PrireNor.Interop.Rpa.Logger
{
    public class RpaLogManager : IRpaLog
    {
        private Tracer _tracer { get; set; }
        private string _providerName { get; set; }

        /// <summary>
        /// Chosen once per logger instance from the two strategy types given as the builder's first
        /// two type arguments.
        /// </summary>
        private readonly ITraceStrategy<RpaTraceProperties> _traceStrategy = TraceStrategyBuilder.GetStrategy<RpaCloudTraceStrategy, RpaOnPremiseTraceStrategy, RpaTraceProperties>();

        public RpaLogManager(string rpaProviderName, Tracer tracer)
        {
            _tracer = tracer;
            _providerName = rpaProviderName;
        }

        public void WriteError(string sErrMsg)
        {
            // The Tracer only decides whether to write; the text itself goes to the strategy, so a
            // disabled level produces no output at all.
            if (_tracer.IsLevelEnabled(System.Diagnostics.TraceLevel.Error))
                _traceStrategy.Trace(new RpaTraceProperties
                {
                    Level = System.Diagnostics.TraceLevel.Error,
                    RpaProviderName = _providerName
                }, sErrMsg);
        }

        public void WriteInfo(string sInfoMsg)
        {
            if (_tracer.IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                _traceStrategy.Trace(new RpaTraceProperties
                {
                    Level = System.Diagnostics.TraceLevel.Info,
                    RpaProviderName = _providerName
                }, sInfoMsg);
        }

        public void WriteWarning(string sWarningMsg)
        {
            if (_tracer.IsLevelEnabled(System.Diagnostics.TraceLevel.Warning))
                _traceStrategy.Trace(new RpaTraceProperties
                {
                    Level = System.Diagnostics.TraceLevel.Warning,
                    RpaProviderName = _providerName
                }, sWarningMsg);
        }


    }

    public class RpaTraceProperties : TracePropertiesBase
    {
        public string RpaProviderName { get; set; }
        /// <summary>
        /// Defaults to the RPA_LOG category name; static fields are initialized before any instance
        /// exists, so this initializer sees DefaultCategory already set.
        /// </summary>
        public override string Category { get; set; } = DefaultCategory;

        /// <summary>
        /// The "G" format yields the enum member's name as text.
        /// </summary>
        private static readonly string DefaultCategory = PrirenorTraceCategory.RPA_LOG.ToString("G");
    }

    public class RpaCloudTraceStrategy : CloudTraceBase<RpaTraceProperties>
    {
        public override string GetFileName(RpaTraceProperties properties)
        {
            // For provider "UiPath" this gives "UiPath_" plus eight date digits, then a dot and
            // the extension, so a new file starts each local day.
            return $"{properties.RpaProviderName}{GetNameSuffix()}.{properties.Extension}";
        }

        public override void Trace(RpaTraceProperties properties, string data)
        {
            // Cloud lines are prefixed only with the level name, such as "Error".
            base.Trace(properties, $"{properties.Level:G} {data}");
        }

        public override string GetNameSuffix(string separator = "_")
        {
            return $"{separator}{DateTime.Now:yyyyMMdd}";
        }
    }

    public class RpaOnPremiseTraceStrategy : OnPremiseTraceBase<RpaTraceProperties>
    {
        private const string RpaPath = "RPA";

        public override string GetFileName(RpaTraceProperties properties)
        {
            return $"{properties.RpaProviderName}{GetNameSuffix()}.{properties.Extension}";
        }

        public override string GetFilePath(RpaTraceProperties properties)
        {
            // Files go to the Trace project folder, then the RPA subfolder, then one subfolder
            // named after the provider.
            return Path.Combine(
                Prirenor.Settings.CPathManager.PrireNorPaths.GetProjectFolder(Prirenor.Settings.CPathManager.EProjectFolder.Trace),
                RpaPath, properties.RpaProviderName);
        }

        public override void Trace(RpaTraceProperties properties, string data)
        {
            // On-premise lines start with the local time in "G" format and the level as returned
            // by UpperTraceLevel.
            base.Trace(properties, $"{DateTime.Now:G} {UpperTraceLevel(properties.Level)} {data}");
        }

        public override string GetNameSuffix(string separator = "_")
        {
            return $"{separator}{DateTime.Now:yyyyMMdd}";
        }

    }
}
