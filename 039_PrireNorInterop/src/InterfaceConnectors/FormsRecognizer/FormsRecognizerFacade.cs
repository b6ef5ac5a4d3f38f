using Prirenor.Catalog.Interfaces;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;
using PrireNor.Interop.InterfaceConnectors.FormsRecognizer.Cache;
using PrireNor.PAL;
using PrireNor.Web.Interfaces.FormsRecognizer;
using System;

namespace PrireNor.Interop.InterfaceConnectors.FormsRecognizer
{
    /// <summary>
    /// Server side for Forms Recognizer action
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    class FormsRecognizerFacade : IFormsRecognizerFacade
    {
        private readonly IFormsRecognizerManager _formsRecognizerManager;

        private readonly FormsRecognizerCacheManager _formsRecognizerCacheManager;
        private readonly ICatalogQLClientServices _catalogQlClientServices;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FormsRecognizerFacade" /> class.
        /// </summary>
        /// <param name="metadataManager">The metadataManager.</param>
        /// <param name="formsRecognizerManager">The FormsRecognizerManager.</param>
        /// <param name="cacheManager">The cacheManager.</param>
        /// <param name="catalogQlClientServices">The catalogQlClientServices.</param>
        public FormsRecognizerFacade(IMetadataManager metadataManager, IFormsRecognizerManager formsRecognizerManager, ICacheManager cacheManager, ICatalogQLClientServices catalogQlClientServices)
        {
            _formsRecognizerManager = formsRecognizerManager;
            _catalogQlClientServices = catalogQlClientServices;
            // The cache manager is built here from the injected services rather than injected
            // itself, so each facade has its own instance.
            _formsRecognizerCacheManager = new FormsRecognizerCacheManager(cacheManager, metadataManager);
        }

        #endregion

        #region Execute Forms Recognizer

        /// <summary>
        /// Executes the Forms Recognizer.
        /// </summary>
        /// <param name="scope">The Pal scope.</param>
        /// <param name="formsRecognizerInstanceId">The forms recognizer instance id.</param>
        /// <param name="idWorkItem">The item work identifier.</param>
        /// <param name="appEntityGuid">The application entity unique identifier.</param>
        public void ExecuteFormsRecognizer(IScopeable scope, Guid formsRecognizerInstanceId, Guid? appEntityGuid, long idWorkItem)
        {
            // The action runs only when the instance id resolves; an unknown id returns quietly
            // without error.
            if (_formsRecognizerCacheManager.GetFormsRecognizerInstance(formsRecognizerInstanceId) != null)
            {
                // appEntityGuid.Value throws InvalidOperationException when appEntityGuid is null.
                _formsRecognizerManager.ExecuteFormsRecognizerAction(scope, appEntityGuid.Value, formsRecognizerInstanceId);
            }
        }

        #endregion

    }
}
