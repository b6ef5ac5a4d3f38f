using System;
using PrireNor.Defs.Traces;
using static Prirenor.Settings.CPathManager;
using Prirenor.Trace;
using System.IO;

namespace PrireNor.Interop.InterfaceConnectors.Trace
{
    /// <summary>
    /// Forms recognizer Trace Properties
    /// </summary>
    /// <seealso cref="PrireNor.Defs.Traces.TracePropertiesBase" />
    public class FormsRecognizerTraceProperties : TracePropertiesBase
    {
        /// <summary>
        /// Forms-recognizer traces default to the Work category.
        /// </summary>
        private static readonly string DefaultCategory = PrirenorTraceCategory.Work.ToString("G");

        /// <summary>
        /// Gets or sets the radication number.
        /// </summary>
        /// <value>
        /// The radication number.
        /// </value>
        public string RadNumber { get; set; }

        /// <summary>
        /// Gets or sets the functions name.
        /// </summary>
        /// <value>
        /// The name of the function.
        /// </value>
        public string Function { get; set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        /// <value>
        /// The category.
        /// </value>
        public override string Category { get; set; } = DefaultCategory;
    }

    /// <summary>
    /// Forms recognizer trace strategy on cloud
    /// </summary>
    /// <seealso cref="PrireNor.Defs.Traces.CloudTraceBase{PrireNor.Interop.InterfaceConnectors.Trace.FormsRecognizerTraceProperties}" />
    public class FormsRecognizerCloudTraceStrategy : CloudTraceBase<FormsRecognizerTraceProperties>
    {
        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        /// <param name="properties">The properties.</param>
        /// <returns>File name with complete format: FORMS-RECOGNIZER_{Title}_{RadNumber}_{Function}.{Extension}</returns>
        public override string GetFileName(FormsRecognizerTraceProperties properties)
        {
            // Invalid characters are removed before the 250-character cut, so the extension is
            // added after it and never lost.
            var fileName = $"{"FORMS-RECOGNIZER"}_{properties.Title}_{properties.RadNumber}_{properties.Function}";
            return $"{FileNameUtil.Truncate(FileNameUtil.RemoveInvalidCharsFromFileName(fileName), 250)}.{properties.Extension}";
        }
    }

    /// <summary>
    /// Forms recognizer trace strategy on premise
    /// </summary>
    /// <seealso cref="PrireNor.Defs.Traces.OnPremiseTraceBase{PrireNor.Interop.InterfaceConnectors.Trace.FormsRecognizerTraceProperties}" />
    public class FormsRecognizerOnPremiseTraceStrategy : OnPremiseTraceBase<FormsRecognizerTraceProperties>
    {
        private const string FormsRecognizer = "FormsRecognizer";

        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        /// <param name="properties">The properties.</param>
        /// <returns>File name with complete format: {Prefix}_FORMS-RECOGNIZER_{Title}_{RadNumber}_{Function}.{Extension}</returns>
        public override string GetFileName(FormsRecognizerTraceProperties properties)
        {
            
            // Same name body as the cloud strategy; only the prefix and folder differ.
            var fileName = $"{"FORMS-RECOGNIZER"}_{properties.Title}_{properties.RadNumber}_{properties.Function}";
            fileName = $"{FileNameUtil.Truncate(FileNameUtil.RemoveInvalidCharsFromFileName(fileName), 250)}";
            
            return $"{GetNamePrefix()}_{fileName}.{properties.Extension}";
        }

        /// <summary>
        /// Gets the file path.
        /// </summary>
        public override string GetFilePath(FormsRecognizerTraceProperties properties)
        {
            return Path.Combine(PrireNorPaths.GetProjectFolder(EProjectFolder.Trace), FormsRecognizer);
        }

        /// <summary>
        /// Trace the specified data.
        /// </summary>
        /// <param name="properties">The properties.</param>
        /// <param name="data">The data.</param>
        public override void Trace(FormsRecognizerTraceProperties properties, string data)
        {
            // Null data is traced as empty content instead of being passed on as null.
            base.Trace(properties, data ?? string.Empty);
        }

        /// <summary>
        /// The suffix is the local date, e.g. "_20240131" for separator "_".
        /// </summary>
        public override string GetNameSuffix(string separator = "_")
        {
            return $"{separator}{DateTime.Now:yyyyMMdd}";
        }
    }
}
