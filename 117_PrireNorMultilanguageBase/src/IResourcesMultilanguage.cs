namespace PrireNor.Multilanguage.Base
{
    /// <summary>
    /// The precompiled multilanguage resources: the ResourceManager class that
    /// MultilanguageClassBuilder (PrireNor.Resources) generates and compiles into
    /// PrireNor.Multilanguage.Impl.dll implements it.
    /// </summary>
    public interface IResourcesMultilanguage
    {
        /// <summary>
        /// The value of the resource in the language; an unknown language answers in the default
        /// language, an unknown or blank resource gives null.
        /// </summary>
        string GetResourceValue(string resourceId, string languageCode);

        /// <summary>
        /// The JSON bundle of the client resources of the language.
        /// </summary>
        string GetClientResources(string languageCode);
    }
}
