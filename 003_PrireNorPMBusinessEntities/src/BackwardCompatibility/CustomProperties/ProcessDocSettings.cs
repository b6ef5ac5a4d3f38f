using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties
{
    /// <summary>
    /// Documentation settings of one process (pool or embedded sub-process) in models of earlier
    /// versions: the process and the elements of it that are documented.
    /// </summary>
    [Serializable]
    public class ProcessDocSettings : ICopiable, ICloneable
    {
        public ProcessDocSettings()
        {
            Elements = new List<IGraphicalElement>();
        }

        public IGraphicalElement Process { get; set; }

        public List<IGraphicalElement> Elements { get; private set; }

        public void CopyFrom(object obj)
        {
            ProcessDocSettings settings = obj as ProcessDocSettings;
            if (settings != null)
            {
                Process = settings.Process;
                Elements.Clear();
                Elements.AddRange(settings.Elements);
            }
        }

        public object Clone()
        {
            ProcessDocSettings result = new ProcessDocSettings();
            result.CopyFrom(this);
            return result;
        }

        /// <summary>
        /// Converts these settings into the current documentation settings of a process.
        /// </summary>
        public Documentation.ProcessDocSettings CreateDocumentationProcessDocSettings()
        {
            Documentation.ProcessDocSettings settings = new Documentation.ProcessDocSettings();
            settings.Process = Process;
            settings.Elements.AddRange(Elements);
            return settings;
        }

        /// <summary>
        /// Converts the current documentation settings of a process into these.
        /// </summary>
        public static ProcessDocSettings CreateFromDocumentationProcessDocSettings(Documentation.ProcessDocSettings processDocSettings)
        {
            ProcessDocSettings settings = new ProcessDocSettings();
            settings.Process = processDocSettings.Process;
            settings.Elements.AddRange(processDocSettings.Elements);
            return settings;
        }
    }
}
