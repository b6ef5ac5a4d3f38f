namespace PrireNor.Render.JQuery.View
{
    using System;

    /// <summary>
    /// Information to restore a metadata scope after physical processes 
    /// </summary>
    [Serializable]
    internal class MetadataScopeContextData : IScopeContextData
    {
        public Guid IdEntity { get; set; }
    }
}
