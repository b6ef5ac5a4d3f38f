/*
 * Looks up one archived case by GUID through the persister, returning its JSON through the out
 * parameter. The user-id overload always throws ArchivingException.
 */
using System;
using System.Collections.Generic;
using Prirenor.Archiving.DA;

namespace Prirenor.Archiving
{
    internal class CaseSearchServices : IArchivedSearchServices
    {
        private readonly IArchivedPersisterServices _persister;

        public CaseSearchServices(IArchivedPersisterServices persister)
        {
            _persister = persister;
        }

        /// <summary>
        /// True and the JSON when the persister finds the case; otherwise whatever the persister's
        /// Load reports.
        /// </summary>
        public bool Get(Guid idCase, out string jsonCase) => _persister.Load(idCase, out jsonCase);
        public bool Get(int id, out System.Collections.Generic.List<string> json)
        {
            throw new ArchivingException("The method or operation is not implemented.");
        }

    }
}
