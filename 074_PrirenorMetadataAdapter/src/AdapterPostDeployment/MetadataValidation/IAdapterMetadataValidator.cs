using Prirenor.DA;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.MetadataValidation
{
    /// <summary>
    /// Contract for Adapter Metadata Validator
    /// </summary>
    internal interface IAdapterMetadataValidator
    {
        /// <summary>
        /// Excute the validation
        /// </summary>
        void Execute(CConfiguration configuration);
    }
}
