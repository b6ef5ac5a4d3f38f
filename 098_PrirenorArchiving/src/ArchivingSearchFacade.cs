/*
 * Read-side entry for archived data. It builds a persister from the given configuration on every
 * call and hands the lookup to a search service: by case GUID to CaseSearchServices, by user id to
 * UserCaseSearchServices. Results come back as JSON through out parameters, with the bool telling
 * whether the lookup succeeded.
 */
using System;
using System.Collections.Generic;
using Prirenor.Archiving.DA;
using Prirenor.Archiving.DA.PersistenceServiceImpl;
using Prirenor.Archiving.QueryObjects;

namespace Prirenor.Archiving
{

    internal class ArchivingSearchFacade : IArchivingSearchFacade
    {
        /// <summary>
        /// Returns the persister's found flag, with the case JSON in jsonCase.
        /// </summary>
        public bool GetCase(IArchivingPersistenceObject configuration, Guid idCase, out string jsonCase)
        {
            var persister =
                new PersisterFactory().GetPersister(
                    configuration.PersisterType, configuration);

            var caseSearchServices = new CaseSearchServices(persister);
            return caseSearchServices.Get(idCase, out jsonCase);
        }

        /// <summary>
        /// Returns one JSON string per archived case found in the user index; on any failure the
        /// list is null and the result false.
        /// </summary>
        public bool GetUserCases(IArchivingPersistenceObject configuration, int idUser, out List<string> jsonCasesList)
        {
            var persister =
                new PersisterFactory().GetPersister(
                    configuration.PersisterType, configuration);

            var caseSearchServices = new UserCaseSearchServices(persister);
            return caseSearchServices.Get(idUser, out jsonCasesList);


        }
    }
}
