using System;
namespace Prirenor.MD.Deployment
{
    /// <summary>
    /// Indica en qué momento una entidad registra ha cambiado
    /// </summary>
    public enum MetadataChange
    {
        /// <summary>
        /// The values go 0, 1, 2 and 4 so they can act as single bits, but the enum has no [Flags]
        /// attribute.
        /// </summary>
        None = 0,
        RegisterDeployPkg = 1,
        RegisterProdPkg = 2,
        /// <summary>
        /// A combination such as 1 | 4 = 5 has no named member, so ToString gives the number and
        /// not a list of names.
        /// </summary>
        RegisterCancelDeployPkg = 4
    }

    /// <summary>
    /// Indica el estado en el que una entidad de metadata se encuentra a nivel de fila.
    /// </summary>
    [Flags]
    public enum MetadataState
    {
        /// <summary>
        /// No existe
        /// </summary>
        None = 0,
        /// <summary>
        /// Existe en Desarrollo
        /// </summary>
        ExistsInDev = 1,
        /// <summary>
        /// Existe en Producción
        /// </summary>
        ExistsInProd = 2,
        /// <summary>
        /// Pertenece un paquete que va de despliegue
        /// </summary>
        IsInDeploy = 4,

        /// <summary>
        /// El ambiente actual es Desarrollo
        /// </summary>
        CurrEnvIsDev = 8,
        /// <summary>
        /// El ambiente actual es Producción
        /// </summary>
        CurrEnvIsProd = 16,
        /// <summary>
        /// Existe en Pruebas
        /// </summary>
        ExistsInTest = 32,
        /// <summary>
        /// Existe en Staging
        /// </summary>
        ExistsInStag = 64,
        /// <summary>
        /// El ambiente actual es Pruebas
        /// </summary>
        CurrEnvIsTest = 128,
        /// <summary>
        /// El ambiente actual es Staging
        /// </summary>
        CurrEnvIsStag = 256
    }
}
