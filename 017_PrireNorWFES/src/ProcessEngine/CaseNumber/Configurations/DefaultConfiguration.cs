/*
 * Generator used when metadata sets neither a sequence nor a rule.
 */
using System;
using PrireNor.WFES;
using Prirenor.Metadata.ProcessEngine.CaseNumbering;

namespace Prirenor.WFES.ProcessEngine.CaseNumber.Configurations
{
    /// <summary>
    /// Default implementation for case numbers 
    /// </summary>
    internal class DefaultConfiguration : ICaseNumberGenerator
    {
        /// <summary>
        /// <see cref="ICaseNumberGenerator.GenerateCaseNumber"/>
        /// </summary>
        public string GenerateCaseNumber(Prirenor.Metadata.ProcessEngine.CaseNumbering.CaseNumber caseNumber, ICAPIWorkItem apiWorkItem)
        {
            // The case number is just the case id as text; id 1234 gives "1234".
            return Convert.ToString(apiWorkItem.Case.Id);
        }
    }
}
