namespace PrireNor.Render.Util{
    /// <summary>
    /// Enumeration to define diferent types of builders
    /// </summary>
    public enum EBuiders{
        /// <summary>
        /// Indicates that the builder is for Bodies
        /// </summary>
        BODY,
        SUMMARY, 
        QUERYFORM, 
        QUERYFORMPARAMLISTS,
        GRAPHICQUERY,
        WORKPORTAL,
        WORKPORTALBLOCK,
        DATAFORMAT,
        /// <summary>
        /// Indicates that the builder is for a Form that references a classAtribute
        /// </summary>
        CASFORMBUILDER,
        /// <summary>
        /// Indicates that the builder is for a Form that references an entityAttribute
        /// </summary>
        ENTITYFORMBUILDER
    }
    /// <summary>
    /// Enumeration to define diferent types of builder's providers
    /// </summary>
    public enum EProviders{
        FACTORY, 
        DERIVED
    }
    /// <summary>
    /// Enumerationt to define the diferente inputs types
    /// </summary>
    public enum EInputsTypes
    {
        READONLY,
        /// <summary>
        /// Readonly Input for dashboard case.
        /// </summary>
        READONLYDASHBOARD,
        READONLY_HIDDEN,
        HIDDEN,
        EDIT,
        READONLY_GRAPHICQUERY,
        READONLY_BODY,
        FILTER,
        FILTER_V2,
        /// <summary>
        /// This type is used when re do a simulation
        /// </summary>
        READONLYREDOSIMULATION,
        WORKPORTAL,
        WORKPORTALBLOCK,
        DATAFORMAT,
        DATAFORMATNEW,
        PRODUCTION_WORKPORTAL,
        EDIT_WORKPORTAL,
        /// <summary>
        /// New Edit Input to support Meta data control properties.
        /// </summary>
        EDIT_V2,
        /// <summary>
        /// New inline Edit Input for grid to support Meta data control properties.
        /// </summary>
        INLINEEDIT_V2,
        /// <summary>
        /// New Filter Input to support Meta data control properties.
        /// </summary>
        FILTER_V3,
        /// <summary>
        /// New filter Input to support new control rendering.
        /// </summary>
        SEARCHFILTER,
        /// <summary>
        ///  Filter column input to support new control rendering.
        /// </summary>
        FILTERCOLUMN
    }
    /// <summary>
    /// Render types
    /// </summary>
    public enum renderType
    {
        /// <summary>
        ///  Sending a input type this will render a complete span , div or input
        /// </summary>
        container,
        /// <summary>
        /// Sending a input type this will render only a inner part to show "editable" view
        /// </summary>
        compound
    }
    /// <summary>
    /// Versions of the render system
    /// </summary>
    public enum RenderVersion
    {
        /// <summary>
        /// Old
        /// </summary>
        OLD,
        LIGHT,
        /// <summary>
        /// Actually used 
        /// </summary>
        COMPOSITE
    }
}
