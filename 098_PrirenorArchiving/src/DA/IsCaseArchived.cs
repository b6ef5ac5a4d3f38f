/*
 * Reports whether a case, identified by its GUID, carries the archived flag, by counting the
 * WFCASECL rows that match it with caseArchived = 1.
 */
using System;
using Prirenor.DA;

namespace Prirenor.Archiving.DA
{
    internal class IsCaseArchived
    {
        private readonly CConfiguration _configuration;

        public IsCaseArchived(CConfiguration configuration)
        {
            _configuration = configuration;
        }

        public bool IsArchived(Guid idCase)
        {
            var sentence = string.Format("SELECT COUNT(*) FROM WFCASECL WHERE CaseGUID = '{0}' AND caseArchived = 1",
                idCase);

            using (IDataProvider db = GetDataProvider())
            {
                // A count above zero means archived, so if several rows share the GUID the answer
                // is true when at least one of them is flagged.
                return Convert.ToInt32(db.RunQueryScalar(sentence)) > 0;
            }
        }

        private IDataProvider GetDataProvider()
        {
            return CDatabaseFactory.getDatabaseFactory().createDataProvider(_configuration);
        }
    }
}
