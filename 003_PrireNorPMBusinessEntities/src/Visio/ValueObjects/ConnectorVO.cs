using System;

namespace PrireNor.PM.BusinessEntities.Visio.ValueObjects
{
    /// <summary>
    /// A Visio connector as the Visio import/export moves it: its unique id, text and master name.
    /// </summary>
    [Serializable]
    public class ConnectorVO
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string Master { get; set; }
    }
}
