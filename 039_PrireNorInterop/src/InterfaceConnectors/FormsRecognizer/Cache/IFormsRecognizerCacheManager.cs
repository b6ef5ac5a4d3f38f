using Prirenor.Metadata.Interop.FormsRecognizer;
using System;

namespace PrireNor.Interop.InterfaceConnectors.FormsRecognizer.Cache
{
    /// <summary>
    /// Interface IFormsRecognizerCacheManager
    /// </summary>
    public interface IFormsRecognizerCacheManager
    {
        /// <summary>
        /// Gets FormsRecognizerInstance instance if exist.
        /// </summary>
        /// <param name="formsRecognizerInstanceId">The FormsRecognizer iIntance global unique key.</param>
        /// <returns></returns>
        FormsRecognizerInstance GetFormsRecognizerInstance(Guid formsRecognizerInstanceId);

        /// <summary>
        /// Looks up an action definition by its Guid.
        /// </summary>
        FormsRecognizerAction GetFormsRecognizerAction(Guid idFormsRecognizerAction);

        /// <summary>
        /// Looks up a configuration by its Guid, alongside the instance and action lookups above.
        /// </summary>
        FormsRecognizerConfiguration GetFormsRecognizerConfiguration(Guid idFormsRecognizerConfiguration);
    }
}
