using System;

namespace PrireNor.BusinessEntities.DatabaseDictionary
{

    /// <summary>
    /// Especifica las clasificaciones posibles para una tabla dentro del esquema de BD
    /// </summary>
    [Serializable]
    public enum PrireNorTableContentType
    {
        /// <summary>
        /// Tablas de datos con información fija (es decir, no cambia durante cada deployment) de la solución (Ej: BATaskType)
        /// </summary>
        Constant,

        /// <summary>
        /// Tablas de datos con información que se puede crear y eliminar desde el IDE (Ej: CASE)
        /// </summary>
        Metadata,

        /// <summary>
        /// Tablas de datos Tablas de datos con información que se puede definir desde cualquier cliente a través del Studio Web. Se clasifican tales tablas dentro 
        /// de la sección de "Database" en el Studio Web. Ej: Tablas creadas a través de entidades en el Studio Web; tablas resultantes de la inclusión de entidades de terceros (Entity Connector);
        /// </summary>
        Data,

        /// <summary>
        /// Tablas de datos con información relacionada con la bitácora del cambio generado por la ejecución de los casos (Ej: BAASSIGNANNOUNCEMENT)
        /// </summary>
        Log,

        /// <summary>
        /// Tablas no clasificadas (no gestionadas por la aplicación) o que no cuentan con una especificación de esta propiedad en la tabla de metadatos 
        /// </summary>
        Undefined,
    }
}
