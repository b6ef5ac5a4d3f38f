/*
 * Serializable snapshot records for PageCacheManagerWithDataCache: one per control, keyed by
 * GuidRender, holding the saved "data" property and its parameter values.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.Render.JQuery.View
{
    [Serializable]
    public class ControlData
    {
        public string GuidRender { get; set; }
        public List<ControlPropertyData> ControlPropertyDataSet { get; set; }
    }

    [Serializable]
    public class ControlPropertyData
    {
        public string Name { get; set; }
        public object Value { get; set; }
        public Dictionary<string, object> ParameterValues { get; set; }
    }
}
