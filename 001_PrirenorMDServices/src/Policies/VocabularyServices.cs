/*
 * Stores vocabularies and returns an existing global vocabulary or creates one. Both
 * GetGlobalVocabulary overloads funnel into AddVocabulary, which looks the vocabulary up by name,
 * then by id, and creates it when neither lookup finds one. Creation goes through the Add declared
 * here, which sets DeployOnParent from the process lookup before handing the vocabulary to the
 * base.
 */
using System;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Catalog;
using Prirenor.MD.BusinessEntities.Policies;
using Prirenor.MD.Services.Processes;

namespace Prirenor.MD.Services.Policies
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class VocabularyServices : ServiceBase<BusinessEntities.Policies.Vocabulary>, IVocabularyServices
    {
        private readonly IProcessById _processManager;

        public VocabularyServices(ICatalogServices catalogService, IProcessById processManager)
            : base(catalogService)
        {
            _processManager = processManager;
        }

        /// <summary>
        /// Gets the global vocabulary, if doesnt exists, creates new one on the fly
        /// </summary>
        public Vocabulary GetGlobalVocabulary()
        {
            // Fixed id given to a newly created global vocabulary when the caller supplies none.
            var globalId = new Guid("2D7FE4CB-698F-43AD-8868-077A71F68A84");
            return AddVocabulary(globalId);
        }

        public Vocabulary GetGlobalVocabulary(Guid guidVocabularyGlobal)
        {
            var globalId = guidVocabularyGlobal;
            return AddVocabulary(globalId);
        }

        /// <summary>
        /// Hides the base Add rather than overriding it, so the extra step runs only when the call
        /// is made through a VocabularyServices reference, as AddVocabulary does.
        /// </summary>
        public new void Add(BusinessEntities.Policies.Vocabulary obj)
        {
            if (obj == null)
                throw new ArgumentNullException("vocabulary");

            // DeployOnParent becomes true only when the parent id names an existing process; a
            // vocabulary without a parent keeps whatever value it already had.
            if (obj.ParentId != null)
                obj.DeployOnParent = _processManager.ExistsById(obj.ParentId.Value);

            base.Add(obj);
        }

        private Vocabulary AddVocabulary(Guid globalVocabularyId)
        {
            // The name lookup wins over the id: if a vocabulary named Global Vocabulary exists, it
            // is returned even when its id differs from globalVocabularyId.
            var exists = ExistsByName("Global Vocabulary");

            if (exists)
            {
                var vocabulary = GetByName("Global Vocabulary");

                if (string.IsNullOrEmpty(vocabulary.Name))
                    vocabulary.Name = "Global Vocabulary";

                return vocabulary;
            }

            var existsById = ExistsById(globalVocabularyId);
            if (existsById)
            {
                // This branch is reached only when no vocabulary carries the global name. A
                // missing name is filled in on the returned object.
                var vocabulary = GetById(globalVocabularyId);
                if (string.IsNullOrEmpty(vocabulary.Name))
                    vocabulary.Name = "Global Vocabulary";

                return vocabulary;
            }

            var global = new BusinessEntities.Policies.Vocabulary
            {
                Id = globalVocabularyId,
                Name = "Global Vocabulary",
                ParentId = null
            };

            Add(global);
            return global;
        }
    }

}
