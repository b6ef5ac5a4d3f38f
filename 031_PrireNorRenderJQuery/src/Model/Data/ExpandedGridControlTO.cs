using System;

namespace PrireNor.Render.JQuery.Model.Data
{
    /// <summary>
    /// Transport object of the collection posted by an expanded (master-detail) grid: xpath of the collection and its value
    /// </summary>
    [Serializable]
    public class ExpandedGridControlTO : ValueTO
    {
    }
}
