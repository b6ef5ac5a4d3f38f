using Prirenor.DA.Defs;

namespace Prirenor.DA
{
    /// <summary>
    /// Clase responsable de crear los parámetros de comando de acuerdo al proveedor.
    /// </summary>
    public class ParameterFactory
    {
        /// <summary>
        /// Creates the parameter.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="type">The type.</param>
        /// <param name="size">The size.</param>
        /// <param name="value">The value.</param>
        /// <returns>The parameter object</returns>
        public static IParameter CreateParameter(string name, Prirenor.DA.Defs.EDataType type, int size, object value)
        {
            // The provider is read from the default configuration on every call, so parameters
            // follow the configured database.
            var parameter = (CConfiguration.DefaultConfiguration.ProviderType == EProviderType.Oracle) ? new COracleParameter(name, type, size, value) as IParameter : new CSqlParameter(name, type, size, value) as IParameter;
            if (type == EDataType.Table)
            {
                // Table-valued parameters always get the integer-list table type name.
                parameter.TypeName = TableParameter.GetTableValuedIntegerListTypeName();
            }

            return parameter;
        }
    }
}
