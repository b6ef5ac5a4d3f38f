using PrireNor.Utils.Description;

namespace PrireNor.Resources
{
    /// <summary>
    /// Enum of the berequired line
    /// </summary>
    public enum EEntityMetadataFields
    {
        /// <summary>
        /// Display name
        /// </summary>
        entDisplayName
    }

    /// <summary>
    /// Enum of the Metadata of the rendeX
    /// </summary>
    public enum ERenderExMetadataFields
    {
        /// <summary>
        /// Title of the button
        /// </summary>
        ButtonTitle,
        /// <summary>
        /// Label of the add page
        /// </summary>
        JGAddLabel,
        /// <summary>
        /// Label of the edit page
        /// </summary>
        JGEditLabel,
        /// <summary>
        /// Label of the delete page
        /// </summary>
        JGDeleteLabel
    }

    /// <summary>
    /// Enum of the Metadata of the render
    /// </summary>
    public enum ERenderMetadataFields
    {
        /// <summary>
        /// Display name
        /// </summary>
        rdrDisplayName,
        /// <summary>
        /// Descripcion
        /// </summary>
        rdrDescription,
        /// <summary>
        /// Help text
        /// </summary>
        rdrHelpText
    }

    /// <summary>
    /// Enum of the Render tables of the Bizagidata. Are value Like.
    /// </summary>
    internal enum RenderResourceTable
    {
        /// <summary>
        /// Prirenor table render
        /// </summary>
        BABIZAGITABLE_RENDER = 63,
        /// <summary>
        /// Prirenor table Group Render
        /// </summary>
        BABIZAGITABLE_RENDERGROUP = 65,
        /// <summary>
        /// Prirenor table Tab render
        /// </summary>
        BABIZAGITABLE_RENDERTAB = 64
    }

    /// <summary>
    /// Metadata used in the Fact Entity Gui
    /// </summary>
    public enum EFactMetadataFields
    {
        /// <summary>
        /// Display name
        /// </summary>
        [StringValue("FactDisplayName")]
        facRelDisplayName
    }
}
