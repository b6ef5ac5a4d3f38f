namespace PrireNor.Web.Services.Rest.EntityHandler
{
    /// <summary>
    /// Display kinds of a TinyInt attribute that EntityHandlerAssembler tests on an attribute's display
    /// type (a file flag shown as one or two check boxes). Default is RenderType.None (no display type).
    /// </summary>
    public enum AttributeDisplayType
    {
        Default = 0,
        CheckBox = 1001,
        DoubleCheckBox = 1002
    }
}
