/*
 * Flags a batch of cases as archived with one UPDATE whose IN list is made from the cases by
 * ExtractionServiceHelper.
 */
using System.Collections.Generic;
using Prirenor.Archiving.Extractors;
using Prirenor.DA;

namespace Prirenor.Archiving.DA
{
    internal class MarkArchivedCases : IMarkArchivedCases
    {
        private readonly CConfiguration _configuration;

        public MarkArchivedCases(CConfiguration configuration)
        {
            _configuration = configuration;
        }

        public void MarkCases(IEnumerable<CaseInfo> ids)
        {
            using (IDataProvider db = GetDataProvider())
            {
                // The whole batch is flagged by this single statement, which runs on a provider
                // that is opened and disposed within this call.
                var updateSentence = string.Format("UPDATE WFCASECL SET caseArchived = 1 WHERE idCase IN ({0})",
                    ExtractionServiceHelper.ToIntStringSeparatedWithCommas(ids));

                db.ExecuteQuery(updateSentence);
            }
        }

        private IDataProvider GetDataProvider()
        {
            return CDatabaseFactory.getDatabaseFactory().createDataProvider(_configuration);
        }
    }
}
