/*
 * Identifies a case to archive by numeric id, GUID and solution date. NumWorkitems stays 0 unless
 * the bulk case list sets it.
 */
using System;

namespace Prirenor.Archiving
{
    public sealed class CaseInfo
    {
        public int Id;
        public Guid Guid;
        public DateTime SolutionDate;
        public int NumWorkitems;

        public CaseInfo(int idCase, Guid guidCase, DateTime solutionDate)
        {
            Id = idCase;
            Guid = guidCase;
            SolutionDate = solutionDate;
        }
    }
}
