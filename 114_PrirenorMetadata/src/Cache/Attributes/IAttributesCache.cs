namespace Prirenor.Metadata.Cache.Attributes
{
    /// <summary>
    /// Cached facts about entity attributes.
    /// </summary>
    public interface IAttributesCache
    {
        /// <summary>
        /// Whether the attribute with this guid holds a value per language.
        /// </summary>
        bool IsAttribLocalizable(string guidAttrib);
    }
}
