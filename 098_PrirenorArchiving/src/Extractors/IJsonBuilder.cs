/*
 * Declares a builder that gathers work item and case information and then produces one case's JSON
 * string.
 */
using System.Collections.Generic;

namespace Prirenor.Archiving.Extractors
{
    internal interface IJsonBuilder
    {
        void AddWorkitemInfo(Dictionary<long, WorkItemInfoExtraction> wiInfo);

        void AddCaseInfo(string caseInfo);

        string BuildCase(CaseInfo caseId);
    }
}
