/*
 * Exposes analysis metadata lookups. Workflow-class and application queries are delegated to the
 * dimension helper, case access checks to the process utility, and daily working hours to
 * WorkingTimeSchemaHelper. It runs its own SQL to find a case's workflow and an entity id by
 * source table.
 */
using System;
using Prirenor.BusinessEntities;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using PrireNor.Analysis.ClientFacade.Reports;
using PrireNor.BL.Process;
using PrireNor.Defs;
using Prirenor.UtilCommon;

namespace PrireNor.Analysis.ClientFacade.PublicServices
{
    /// <summary>
    ///     Public class for database metadata management
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Default)]
    public class MetadataManager : IAnalysisMetadataManager
    {
        private readonly IConfigurationService _configurationService;
        private readonly IDimensionMetadataHelper _dimensionMetadataHelper;
        private readonly IProcessUtil _processUtil;
        
        public MetadataManager(
            IConfigurationService configurationService,
            IDimensionMetadataHelper dimensionMetadataHelper,
            IProcessUtil processUtil)
        {
            _configurationService = configurationService;
            _dimensionMetadataHelper = dimensionMetadataHelper;
            _processUtil = processUtil;
        }

        /// <summary>
        ///     Gets the workflow of a case
        /// </summary>
        public int GetCaseWorkflow(int idCase)
        {
            // The using block disposes the provider once the scalar has been read.
            using (var provider = _configurationService.GetDataProvider())
            {
                // The UNION ALL covers both WFCASE and WFCASECL, so the case is found in either
                // table.
                var query = @" SELECT idWorkflow
                 FROM (
                    SELECT idCase, idWorkflow
                    FROM WFCASE
                    UNION ALL
                    SELECT idCase, idWorkflow
                    FROM WFCASECL
                    ) CASES
                 WHERE idCase = @idCase";

                provider.AddParameter("@idCase", EDataType.Int, 4, idCase);
                // The scalar is parsed through its string form; a non-numeric value makes
                // int.Parse throw FormatException.
                var idWorkflow = int.Parse(provider.RunQueryScalar(query).ToString());
               
                return idWorkflow; 
            }
        }

        public double GetDayWorkingHoursWithSchema()
        {            
            return WorkingTimeSchemaHelper.GetHoursDayWithSchema();
        }
        public WfClassModel[] GetActiveWfClasses(EProcessType processType)
        {
            return _dimensionMetadataHelper.GetActiveWfClasses(processType);
        }


        /// <summary>
        ///     Retrieves the identifier of entity from source table name
        /// </summary>
        public int GetEntityIdFromSourceTable(string entSource)
        {
            const string sqlQuery = @" SELECT idEnt FROM ENTITY
                                WHERE entSrc = @entSrc ";

            var dataProvider = _configurationService.GetDataProvider();
            dataProvider.AddParameter("@entSrc", EDataType.NVarChar, 26, entSource);
            var nullId = dataProvider.RunQueryScalar(sqlQuery);
            // Returns -1 when UtilCommons.IsNull reports no value; otherwise converts the idEnt
            // the scalar query returned.
            return !UtilCommons.IsNull(nullId) ? Convert.ToInt32(nullId) : -1;
        }

        /// <summary>
        ///     Gets the app info identifier
        /// </summary>
        public ApplicationModel GetApplication(int idApplication)
        {
            return _dimensionMetadataHelper.GetApplication(idApplication);
        }

        public bool CheckCaseAccess(int idCase, ICredential credential)
        {
            // The access decision is left entirely to the process utility.
            return _processUtil.HasAccesToInfoProccess(idCase, credential);
        }
    }
}
