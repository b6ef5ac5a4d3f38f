/*
 * Groups cases into one unit of archiving work identified by a Guid. The empty constructor assigns
 * a new random Guid, while the single-case constructor reuses that case's own Guid.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.Archiving.DA
{
    public class Package : IProcessUnitInformation
    {
        private readonly List<CaseInfo> _caseList;
        
        public Package()
        {
            _caseList = new List<CaseInfo>();
            Id = Guid.NewGuid();
        }

        public Package(CaseInfo singleCase)
        {
            _caseList = new List<CaseInfo> { singleCase };
            Id = singleCase.Guid;
        }
        
        public Guid Id { get; set; }

        public void Add(CaseInfo caseInfo)
        {
            _caseList.Add(caseInfo);
        }
        
        public int Count()
        {
            return _caseList.Count;
        }

        public List<CaseInfo> GetCaseInfoList()
        {
            // Returns the live list rather than a copy, so a caller's changes alter the package's
            // contents.
            return _caseList;
        }
    }
}
