using System;
using PrireNor.Defs;
using PrireNor.WFES;
using Prirenor.WFES.ProcessEngine.CaseNumber.Configurations;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.ProcessEngine.CaseNumbering;

namespace Prirenor.WFES.ProcessEngine.CaseNumber
{
    /// <summary>
    /// Picks how a case number is built from the application's case number metadata and hands off
    /// to the matching generator.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class CaseNumberManager : ICaseNumberManager
    {
        /// <summary>
        /// Case number configuration factory
        /// </summary>
        private readonly ICaseNumberConfigurationFactory caseNumberConfigurationFactory;

        /// <summary>
        /// The metadata manager, needed to load the case number
        /// configuration from metadata
        /// </summary>
        private readonly IMetadataManager metadataManager;

        /// <summary>
        /// The cache manager, needed to load the case number
        /// configuration from metadata
        /// </summary>
        private readonly ICacheManager cacheManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="CaseNumberManager"/> class
        /// </summary>
        /// <param name="caseNumberConfigurationFactory"><see cref="ICaseNumberConfigurationFactory"/></param>
        /// <param name="metadataManager"><see cref="IMetadataManager"/></param>
        /// <param name="cacheManager"><see cref="ICacheManager"/></param>
        public CaseNumberManager(
            ICaseNumberConfigurationFactory caseNumberConfigurationFactory,
            IMetadataManager metadataManager,
            ICacheManager cacheManager)
        {
            this.cacheManager = cacheManager;
            this.metadataManager = metadataManager;
            this.caseNumberConfigurationFactory = caseNumberConfigurationFactory;
        }

        /// <summary>
        /// Returns the assignation time set in the application's case number metadata.
        /// </summary>
        public AssignationTimeType AssignationTime(Guid guidApplication)
        {
            return metadataManager.GetCaseNumber(this.cacheManager, guidApplication).AssignationTime;
        }
        
        /// <summary>
        /// Gets the next case number
        /// </summary>
        /// <returns>The number if created successfully</returns>
        public string GetNextCaseNumber(Guid guidApplication, ICAPIWorkItem apiworkItem)
        {
            // Get case number information from metadata
            var caseNumberConfig = metadataManager.GetCaseNumber(this.cacheManager, guidApplication);

            // Find out the type value assigned in the metadata for the case number
            var caseNumberMethodGeneratorType = this.GetTypeCaseNumber(caseNumberConfig);

            // Generating a number may have side effects: the sequence generator advances a stored
            // counter.
            return caseNumberConfigurationFactory.GetInstance(caseNumberMethodGeneratorType).GenerateCaseNumber(caseNumberConfig, apiworkItem);
        }

        /// <summary>
        /// Always throws; there is no ad hoc lookup by process id here.
        /// </summary>
        public Prirenor.Metadata.ProcessEngine.CaseNumbering.CaseNumber GetAdhocCaseNumber(Guid processId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Like GetNextCaseNumber, but the configuration is passed in instead of read from
        /// metadata.
        /// </summary>
        public string GetNextAdhocCaseNumber(Prirenor.Metadata.ProcessEngine.CaseNumbering.CaseNumber caseNumberConfig, ICAPIWorkItem apiworkItem)
        {
            // Find out the type value assigned in the metadata for the case number
            var caseNumberMethodGeneratorType = this.GetTypeCaseNumber(caseNumberConfig);

            return caseNumberConfigurationFactory.GetInstance(caseNumberMethodGeneratorType).GenerateCaseNumber(caseNumberConfig, apiworkItem);
        }

        /// <summary>
        /// Sequence wins over Rule when both are set. With neither, the default generator uses the
        /// case id.
        /// </summary>
        private CaseNumberType GetTypeCaseNumber(Prirenor.Metadata.ProcessEngine.CaseNumbering.CaseNumber caseNumber)
        {
            var type = CaseNumberType.Default;
            if (caseNumber.Sequence != null)
            {
                type = CaseNumberType.Sequence;
            }
            else if (caseNumber.Rule != null)
            {
                type = CaseNumberType.Rule;
            }
            return type;
        }
    }
}
