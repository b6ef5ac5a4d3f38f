using System;
using System.Data;
using PrireNor.WFES.DA;
using Prirenor.Archiving;
using Prirenor.Archiving.QueryObjects;
using Prirenor.Archiving.DA.Json;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Settings;
using Prirenor.UtilCommon;
using Newtonsoft.Json.Linq;

namespace PrireNor.WFES
{
    /// <summary>
    /// Reads a case's abort reason through the source chosen by the
    /// LogInformationImplementationType setting.
    /// </summary>
    public class AbortReasonServiceFactory
    {
        private readonly Lazy<CProcessDA> _cProcessDA;
        private readonly Lazy<CaseAbortReasonService> _service;

        public AbortReasonServiceFactory()
        {
            _cProcessDA = new Lazy<CProcessDA>(() => new CProcessDA());
            _service = new Lazy<CaseAbortReasonService>(() => new CaseAbortReasonService());
        }

        /// <summary>
        /// Given an idCase, it gets the Abort Reason accordingly to the configured implementation
        /// </summary>
        /// <param name="idCase"></param>
        /// <returns></returns>
        public string GetCaseAbortReason(int idCase)
        {
            // The setting is read on every call, so a change takes effect without a restart.
            switch (GetCurrentImplementation())
            {
                case LogDataImplementationType.Legacy:
                    return _cProcessDA.Value.getAbortReason(idCase);
                case LogDataImplementationType.ArchivingSupport:
                    return _service.Value.GetAbortReason(idCase);
                default:
                    break;
            }
            // Reached only for an enum value not handled above.
            return null;
        }
        /// <summary>
        /// Given the CaseGuid, it gets the Abort Reason accordingly to the configured implementation
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public string GetCaseAbortReason(Guid guid)
        {
            switch (GetCurrentImplementation())
            {
                case LogDataImplementationType.Legacy:
                    return _cProcessDA.Value.getAbortReason(guid);
                case LogDataImplementationType.ArchivingSupport:
                    return _service.Value.GetAbortReason(guid);
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Missing or blank setting gives Legacy. An unparsable name gives Legacy and is written
        /// back to the settings.
        /// </summary>
        private static LogDataImplementationType GetCurrentImplementation()
        {
            var returnParseEnumParameter = LogDataImplementationType.Legacy; // value by default

            var implementationTypeNameValue = CSettingsFactory.Settings["LogInformationImplementationType"];
            if (!string.IsNullOrWhiteSpace(implementationTypeNameValue))
            {
                // Case-insensitive. Enum.TryParse also accepts numbers, so "3" parses to an
                // undefined value and is rejected below.
                var successParseEnumParameter = Enum.TryParse(implementationTypeNameValue, true, out returnParseEnumParameter);
                if (!successParseEnumParameter)
                {
                    returnParseEnumParameter = LogDataImplementationType.Legacy;
                    CSettingsFactory.Settings.Add("LogInformationImplementationType", returnParseEnumParameter.ToString());
                }
            }

            // Catches numeric strings that parse to values outside the enum.
            if (!Enum.IsDefined(typeof(LogDataImplementationType), returnParseEnumParameter))
            {
                throw new ArgumentException(string.Format("Invalid enumeration value : [LogDataImplementationType].{0}", returnParseEnumParameter));
            }

            return returnParseEnumParameter;
        }

        private enum LogDataImplementationType
        {
            /// <summary>
            /// Values start at 1, so zero is not a defined member.
            /// </summary>
            Legacy = 1,
            ArchivingSupport = 2
        }
    }

    /// <summary>
    /// Looks in both the live and the closed case tables, and reads archived cases from the archive
    /// instead of the database.
    /// </summary>
    internal class CaseAbortReasonService
    {
        private class CaseData
        {
            public int Id { get; set; }
            public Guid CaseGuid { get; set; }
            public bool IsArchived { get; set; }
        }

        private readonly Lazy<CProcessDA> _cProcessDA;
        private readonly IArchivingSearchFacade _archivingSearchFacade;

        public CaseAbortReasonService()
        {
            _cProcessDA = new Lazy<CProcessDA>(() => new CProcessDA());
            _archivingSearchFacade = new ArchivingSearchFacade();
        }

        /// <summary>
        /// Method that gets the Abort Reason of a given case id
        /// </summary>
        /// <param name="idCase">The case identifier. Should not be empty</param>
        /// <returns>The Abort Reason of the Case</returns>
        public string GetAbortReason(int idCase)
        {
            var caseData = GetCaseInfo(idCase);
            // A case that is not found or not archived falls back to the legacy database lookup.
            return caseData != null && caseData.IsArchived ? GetArchivedAbortReason(caseData.CaseGuid) : _cProcessDA.Value.getAbortReason(idCase);
        }

        /// <summary>
        /// Method that gets the Abort Reason of an archived case
        /// </summary>
        /// <param name="idCase">The guid case identifier. Should not be empty</param>
        /// <returns>The Abort Reason of the Case</returns>
        private string GetArchivedAbortReason(Guid idCase)
        {
            var jsonCasa = GetCaseAllInfo(idCase);
            // If no archive store is configured or the case is not found there, this returns an
            // empty string, not null.
            return jsonCasa != null ? GetArchivedAbortReason(jsonCasa) : string.Empty;
        }

        /// <summary>
        /// Method that gets the Abort Reason of the a Case, using the case Guid
        /// </summary>
        /// <param name="guid">The guid case identifier. Should not be empty</param>
        /// <returns>The Abort Reason of the Case</returns>
        public string GetAbortReason(Guid guid)
        {
            var caseData = GetCaseInfo(guid);
            return caseData != null && caseData.IsArchived ? GetArchivedAbortReason(caseData.CaseGuid) : _cProcessDA.Value.getAbortReason(guid);
        }

        /// <summary>
        /// Method that reads the Abort Reason from the archived case information
        /// </summary>
        /// <param name="jsonCase"></param>
        /// <returns></returns>
        private static string GetArchivedAbortReason(JObject jsonCase)
        {
            // Find the abort reason
            const string path = "$..CaseAdminInformationList..AbortReason";
            // The recursive path takes the first AbortReason under any CaseAdminInformationList,
            // wherever it is nested.
            var result = JsonUtil.SelectTokens(jsonCase, path);
            if (result != null && result.Count > 0)
            {
                // Throws if the first match is an object or array instead of a value; a null
                // value gives null.
                return (result[0] as JValue).Value?.ToString();
            }
            return null;
        }

        /// <summary>
        /// Method that checks if the specified case is archived
        /// </summary>
        /// <param name="idCase">The id for the case</param>
        /// <returns>Returns if the case is archived</returns>
        private CaseData GetCaseInfo(int idCase)
        {
            using (var provider = GetProvider())
            {
                // UNION ALL over WFCASE and WFCASECL requires both tables to have matching
                // columns. Only the first matching row is used.
                var sqlCheck = "SELECT CaseArchived, CaseGuid FROM (SELECT * FROM WFCASE UNION ALL SELECT * FROM WFCASECL) C WHERE idCase = @idCase";
                provider.AddParameter("@idCase", EDataType.Int, 0, idCase);
                using (var data = provider.RunQuery(sqlCheck, "CaseInfo"))
                {
                    if (data.Tables[0].Rows.Count > 0)
                    {
                        var result = data.Tables[0].Rows[0];
                        return new CaseData
                        {
                            Id = idCase,
                            CaseGuid = result.Field<Guid>("CaseGuid"),
                            IsArchived = result.Field<bool>("CaseArchived")
                        };
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Method that checks if the specified case is archived
        /// </summary>
        /// <param name="guid">The id for the case</param>
        /// <returns>Returns if the case is archived</returns>
        private CaseData GetCaseInfo(Guid guid)
        {
            using (var provider = GetProvider())
            {
                // Same lookup as the id overload, but by case guid.
                var sqlCheck = "SELECT CaseArchived, idCase FROM (SELECT * FROM WFCASE UNION ALL SELECT * FROM WFCASECL) C WHERE caseguid = @caseGuid";
                provider.AddParameter("@caseGuid", EDataType.Guid, 0, guid);
                using (var data = provider.RunQuery(sqlCheck, "CaseInfo"))
                {
                    if (data.Tables[0].Rows.Count > 0)
                    {
                        var result = data.Tables[0].Rows[0];
                        return new CaseData
                        {
                            Id = result.Field<int>("idCase"),
                            CaseGuid = guid,
                            IsArchived = result.Field<bool>("CaseArchived")
                        };
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the data base provider
        /// </summary>
        /// <returns></returns>
        public IDataProvider GetProvider()
        {
            // Uses the default database configuration, not the one reserved for sequence values.
            return CDataServiceFactory.getDatabaseFactory().createDataProvider();
        }

        /// <summary>
        /// Method that returns the case information, according to the case guid
        /// </summary>
        /// <param name="guidCase">The case guid</param>
        /// <returns>The parsed Json of the archived case</returns>
        private JObject GetCaseAllInfo(Guid guidCase)
        {
            string result;
            // With no archive store configured, the case is treated as not found.
            var persistenceObject = new ArchivingConfigurationFacade().GetArchivingPersistenceObject(CSettingsFactory.Settings);
            if (UtilCommons.IsNull(persistenceObject))
            {
                return null;
            }

            var response = _archivingSearchFacade.GetCase(persistenceObject, guidCase, out result);
            // A failed search or an empty payload both give null; JObject.Parse throws if the
            // payload is not a JSON object.
            if (!response || string.IsNullOrEmpty(result))
            {
                return null;
            }
            return JObject.Parse(result);
        }
    }
}
