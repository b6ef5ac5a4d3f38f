/*
 * Reads case notes from the legacy data context and maps each one into the MD CaseNote entity.
 * Loading all notes and loading one by Guid both go through the same private mapper, so both paths
 * produce identical objects. The class is registered as the transient default implementation of
 * ICaseNoteSource.
 */
using System;
using System.Collections.Generic;

using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Processes;
using PrireNor.DataServices;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services.Persistence.Relational;

namespace Prirenor.MD.Services.Processes
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class CaseNoteSource : RelationalSourceBase<CaseNote>, ICaseNoteSource
    {
        #region RelationalSourceBase implementation

        /// <see cref="ISource"/>
        protected override List<CaseNote> OverrideLoad()
        {
            var oldSCaseNotes = PrireNor.DataServices.DataContext.Processes.GetAllCaseNotes();

            var response = new List<CaseNote>();

            // A null result from the data context yields an empty list rather than null, so
            // callers can always iterate the result.
            if (oldSCaseNotes != null)
            {
                foreach (var oldSCaseNote in oldSCaseNotes)
                {
                    response.Add(GetCaseNote(oldSCaseNote));
                }
            }
            return response;
        }

        /// <see cref="ISource"/>
        protected override CaseNote OverrideLoad(Guid id)
        {
            // Guid.Empty is rejected before any lookup; the exception message is just the
            // parameter name.
            if (id == Guid.Empty)
            {
                throw new ArgumentException("id");
            }

            var oldSCaseNote = PrireNor.DataServices.DataContext.Organization.GetObjectByGuid<PrireNor.BusinessEntities.Processes.CaseNote>(id);
            // An unknown Guid is not an error here: the method returns null and leaves the
            // decision to the caller.
            if (oldSCaseNote == null)
            {
                return null;
            }
            var response = GetCaseNote(oldSCaseNote);

            return response;
        }

        /// <see cref="ISource"/>
        protected override List<CaseNote> OverrideQuery(string defName, Operator oper, object value)
        {
            throw new NotImplementedException();
        }

        /// <see cref="ISource"/>
        public override bool ExistsById(Guid id)
        {
            throw new NotImplementedException();
        }

        /// <see cref="ISource"/>
        public override bool ExistsByName(string name)
        {
            throw new NotImplementedException();
        }

        /// <see cref="ISource"/>
        public override bool ExistsByName(string name, Guid? parentId)
        {
            throw new NotImplementedException();
        }
        #endregion

        /// <summary>
        /// Builds the MD entity from the legacy record using only its Guid, name and display name;
        /// no other fields are carried over.
        /// </summary>
        private CaseNote GetCaseNote(PrireNor.BusinessEntities.Processes.CaseNote oldSCaseNote)
        {
            CaseNote response = new CaseNote(oldSCaseNote.Guid, oldSCaseNote.CaseNoteName, oldSCaseNote.CaseNoteDisplayName);
            return response;
        }
    }
}
