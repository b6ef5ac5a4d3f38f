namespace PrireNor.BusinessEntities
{

    /// <summary>
    /// Tipo de Tags a utilizar en la grabación de los tags de los casos
    /// </summary>
    public enum TagsTypes
    {
        /// <summary>
        /// Ningún tipo de tag
        /// </summary>
        NONE = 0,

        /// <summary>
        /// Indica que la entidad sobre la cual se esta guardando el tag es un caso
        /// </summary>
        CASES = (int)DefinitionTypes.FAVORITES + 1,

        /// <summary>
        /// Indica que la entidad sobre la cual se esta guardando el tag es una clase de flujo
        /// </summary>
        WFCLASS = (int)DefinitionTypes.FAVORITES + 2,

        /// <summary>
        /// Indica que la entidad sobre la cual se esta guardando el tag es un usuario
        /// </summary>
        IDUSER = (int)DefinitionTypes.FAVORITES + 3
    }
}
