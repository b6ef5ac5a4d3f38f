/*
 * Builds the case number from the next value of a stored sequence, wrapped in the configured
 * prefix and suffix.
 */
using System;
using PrireNor.WFES;
using Prirenor.Metadata.ProcessEngine.CaseNumbering;
using Prirenor.WFES.ProcessEngine.Sequence;

namespace Prirenor.WFES.ProcessEngine.CaseNumber.Configurations
{
    internal class SequenceConfiguration : ICaseNumberGenerator
    {
        private readonly ISequenceManager _sequenceManager;

        public SequenceConfiguration(ISequenceManager sequenceManager)
        {
            _sequenceManager = sequenceManager;
        }

        /// <summary>
        /// <see cref="ICaseNumberGenerator.GenerateCaseNumber"/>
        /// </summary>
        public string GenerateCaseNumber(Prirenor.Metadata.ProcessEngine.CaseNumbering.CaseNumber caseNumber, ICAPIWorkItem apiWorkItem)
        {
            // A prefix of only spaces trims to empty.
            var prefix = String.IsNullOrEmpty(caseNumber.Prefix) ? String.Empty : caseNumber.Prefix.Trim();
            var suffix = String.IsNullOrEmpty(caseNumber.Suffix) ? String.Empty : caseNumber.Suffix.Trim();

            // The sequence's first call stores and returns its seed, and later calls add the
            // increment. With prefix " CS-", suffix "/A" and value 42, the result is "CS-42/A".
            return String.Concat(prefix, _sequenceManager.GetNextValue((Guid) caseNumber.Sequence), suffix);
        }
    }
}
