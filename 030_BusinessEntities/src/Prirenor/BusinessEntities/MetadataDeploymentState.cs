using System;

namespace PrireNor.BusinessEntities
{
    /// <summary>
    /// Especifica determinadas características de las definiciones a deployar
    /// </summary>
    [Flags]
    public enum MetadataDeploymentState
    {
        /// <summary>
        /// Sin ningún metadato asociado al deployment.
        /// </summary>
        None = 0,
        /// <summary>
        /// Existe en Development.
        /// </summary>
        ExistsInDev = 1,
        /// <summary>
        /// Existe en Production.
        /// </summary>
        ExistsInProd = 2,
        /// <summary>
        /// está en proceso por un Deploy.
        /// </summary>
        IsInDeploy = 4,
        /// <summary>
        /// Metadatos del ambiente actual son en Development.
        /// </summary>
        CurrEnvIsDev = 8,
        /// <summary>
        /// Metadatos del ambiente actual son en Production.
        /// </summary>
        CurrEnvIsProd = 16,

        /// <summary>
        /// Existe en Testing.
        /// </summary>
        ExistsInTest = 32,
        /// <summary>
        /// Existe en Staging.
        /// </summary>
        ExistsInStag = 64,
        /// <summary>
        /// Metadatos del ambiente actual son en testing.
        /// </summary>
        CurrEnvIsTest = 128,
        /// <summary>
        /// Metadatos del ambiente actual son en stagging.
        /// </summary>
        CurrEnvIsStag = 256,
        /// <summary>
        /// Publicado (recursos de localización grabados para una cultura).
        /// </summary>
        Published = 512,
    }
}
