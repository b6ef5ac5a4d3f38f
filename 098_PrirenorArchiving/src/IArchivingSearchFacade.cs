/*
 * Declares search of archived data, fetching one case's JSON by Guid or a list of a user's case
 * JSON strings, each under a given persistence configuration.
 */
using System;
using System.Collections.Generic;
using Prirenor.Archiving.QueryObjects;

namespace Prirenor.Archiving
{
    public interface IArchivingSearchFacade
    {
        bool GetCase(IArchivingPersistenceObject configuration, Guid idCase, out string jsonCase);

        bool GetUserCases(IArchivingPersistenceObject configuration, int idUser, out List<string> jsonCasesList);
    }
}
