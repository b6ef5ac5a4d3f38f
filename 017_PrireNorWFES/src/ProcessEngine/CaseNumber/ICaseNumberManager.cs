using PrireNor.WFES;
using System;
using Prirenor.Metadata.ProcessEngine.CaseNumbering;

namespace Prirenor.WFES.ProcessEngine.CaseNumber
{
    /// <summary>
    /// Produces case numbers for an application and for ad hoc cases.
    /// </summary>
    public interface ICaseNumberManager
    {
        string GetNextCaseNumber(Guid guidApplication, ICAPIWorkItem apiWorkItem);

        /// <summary>
        /// Tells when the application assigns the case number.
        /// </summary>
        AssignationTimeType AssignationTime(Guid guidApplication);

        /// <summary>
        /// Get the configuration of case number for evaluate the rule
        /// </summary>
        /// <param name="processId">The guid of process</param>
        Prirenor.Metadata.ProcessEngine.CaseNumbering.CaseNumber GetAdhocCaseNumber(Guid processId);

        /// <summary>
        /// Get the next case number for adhoc case
        /// </summary>
        /// <param name="caseNumberConfig">The configuration of chase number</param>
        /// <returns>The case number generated</returns>
        string GetNextAdhocCaseNumber(Prirenor.Metadata.ProcessEngine.CaseNumbering.CaseNumber caseNumberConfig, ICAPIWorkItem apiworkItem);
    }
}
