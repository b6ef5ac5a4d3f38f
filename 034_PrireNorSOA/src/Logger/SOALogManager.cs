/*
 * Routes SOA log messages, tagged with service, endpoint and level, to a trace strategy chosen
 * once per instance, and makes sure the on-premise trace folder exists. Error, warning and info
 * writes first ask the injected tracer whether that level is enabled. They then build a
 * SoaTraceProperties and hand it, with the text, to the strategy, which picks the file name and
 * format. Construction creates the folder chain under the temporary project folder before any
 * write can happen.
 */
using System;
using System.IO;
using System.Web;
using System.Xml;
using Prirenor.Trace;
using PrireNor.Defs.Traces;

namespace PrireNor.SOA.Logger
{
    public class SOALogManager : ISOALog
    {

        /// <summary>
        /// Used only for the level checks; the strategy does the writing.
        /// </summary>
        private Tracer _tracer { get; set; }
        /// <summary>
        /// As a field initializer, this runs before the constructor body, so TraceStrategyBuilder
        /// has already picked between the cloud and on-premise types given as type arguments.
        /// </summary>
        private readonly ITraceStrategy<SoaTraceProperties> _traceStrategy = TraceStrategyBuilder.GetStrategy<SoaCloudTraceStrategy, SoaOnPremiseTraceStrategy, SoaTraceProperties>();
        public SOALogManager(Prirenor.Trace.Tracer tracer)
        {
            // Runs whichever strategy was chosen, so the SOA folder is created even when logging
            // goes to the cloud strategy.
            CreateTraceFolder();
            _tracer = tracer;
        }

        /// <summary>
        /// Temp/WeltarenApi/SOA. This must stay the same as SoaOnPremiseTraceStrategy.GetFilePath, or
        /// files land in a folder that was never created.
        /// </summary>
        string _TraceDirectoryPath
        {
            get 
            {
                return Prirenor.Settings.CPathManager.CombinePath(
                        System.IO.Path.Combine(Prirenor.Settings.CPathManager.PrireNorPaths.GetProjectFolder(Prirenor.Settings.CPathManager.EProjectFolder.Temporary),

                                            "WeltarenApi"),
                                            "SOA"
                    );
            }
        }

        /// <summary>
        /// These paths are rebuilt from the path manager on every read rather than cached.
        /// </summary>
        string _TemporaryDirectoryPath
        {
            get
            {
                return Prirenor.Settings.CPathManager.PrireNorPaths.GetProjectFolder(
                    Prirenor.Settings.CPathManager.EProjectFolder.Temporary
                    );
                
            }
        }

        string _PrirenorApiDirectoryPath
        {
            get
            {
                return Prirenor.Settings.CPathManager.CombinePath(
                    Prirenor.Settings.CPathManager.PrireNorPaths.GetProjectFolder(
                    Prirenor.Settings.CPathManager.EProjectFolder.Temporary
                    ), "WeltarenApi");
            }
        }

        /// <summary>
        /// Stored in SoaTraceProperties.LogType and written by name into each message.
        /// </summary>
        public enum SOALogType { Info, Warning, Error }

        public void WriteError(String service, string endpoint, String sErrMsg)
        {
            if (_tracer.IsLevelEnabled(System.Diagnostics.TraceLevel.Error))
            {
                _traceStrategy.Trace(new SoaTraceProperties { LogType = SOALogType.Error, Endpoint = endpoint, Service = service }, sErrMsg);
            }
        }

        /// <summary>
        /// Unlike the other writers, this one writes without a tracer level check. The service name
        /// becomes service_specific, so "Orders" and "Retry" give "Orders_Retry" and these messages
        /// land in their own file.
        /// </summary>
        public void WriteSpecificInfo(string service, string specific, string endpoint, string sInfoMsg)
        {
            _traceStrategy.Trace(new SoaTraceProperties { LogType = SOALogType.Info, Endpoint = endpoint, Service = $"{service}_{specific}" }, sInfoMsg);
        }

        public void WriteInfo(String service, string endpoint, String sInfoMsg)
        {
            if (_tracer.IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
            {
                _traceStrategy.Trace(new SoaTraceProperties { LogType = SOALogType.Info, Endpoint = endpoint, Service = service }, sInfoMsg);
            }
        }

        public void WriteWarning(String service, string endpoint, String sWarningMsg)
        {
            if (_tracer.IsLevelEnabled(System.Diagnostics.TraceLevel.Warning))
            {
                _traceStrategy.Trace(new SoaTraceProperties { LogType = SOALogType.Warning, Endpoint = endpoint, Service = service }, sWarningMsg);
            }
        }

		/// <summary>
		/// Serializes the whole document into an in-memory string; nothing is logged here.
		/// </summary>
		public string ConvertXMLToString(XmlDocument xmlDoc)
		{
			using (var writer = new StringWriter())
			{
                using (XmlWriter xmlWriter = XmlWriter.Create(writer))
                {
                    xmlDoc.WriteTo(xmlWriter);
                    // Flush pushes the XmlWriter's buffered output into the StringWriter; reading
                    // the builder before it could return partial XML.
                    xmlWriter.Flush();
                    return writer.GetStringBuilder().ToString();
                }
			}
		}

        /// <summary>
        /// Check if trace directory, exists if doesn´t we will create it
        /// </summary>
        private void CreateTraceFolder()
        {
            // Creates Temp, then WeltarenApi, then SOA, starting at the first level that does not
            // exist. Each level is the parent of the next.
            if (!System.IO.Directory.Exists(_TemporaryDirectoryPath))
            {
                System.IO.Directory.CreateDirectory(_TemporaryDirectoryPath);
                System.IO.Directory.CreateDirectory(_PrirenorApiDirectoryPath);
                System.IO.Directory.CreateDirectory(_TraceDirectoryPath);
            }
            else
            {
                if (!System.IO.Directory.Exists(_PrirenorApiDirectoryPath))
                {
                    System.IO.Directory.CreateDirectory(_PrirenorApiDirectoryPath);
                    System.IO.Directory.CreateDirectory(_TraceDirectoryPath);
                }
                else
                {
                    if (!System.IO.Directory.Exists(_TraceDirectoryPath))
                    {							
                        System.IO.Directory.CreateDirectory(_TraceDirectoryPath);
                    }
                }
            }
        }
    }
}
