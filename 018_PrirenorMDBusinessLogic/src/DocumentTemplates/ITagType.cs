namespace Prirenor.MD.BusinessLogic.DocumentTemplates
{
    /// <summary>
    /// Enumeration of tags types
    /// </summary>
    public enum TagTypes
    {
        /// <summary>
        /// Default tag between []
        /// </summary>
        Default,

        /// <summary>
        /// Tag delimited between brackets []
        /// </summary>
        DelimitedBracket
    }

    /// <summary>
    /// Interface to manage various tags on templates
    /// </summary>
    public interface ITagType
    {
        /// <summary>
        /// Gets or sets the tag that you want to search into the template
        /// </summary>
        TagTypes TagType { get; set; }
    }
}
