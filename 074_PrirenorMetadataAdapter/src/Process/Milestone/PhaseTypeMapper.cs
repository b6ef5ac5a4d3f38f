/*
 * Translates a phase type name into its numeric id through a fixed lookup table, and returns null
 * for any name the table does not hold.
 */
using Prirenor.Injection.Attributes;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.Milestone
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class PhaseTypeMapper : IPhaseTypeMapper
    {
        private readonly Dictionary<string, int> _phaseTypesDictionary = new Dictionary<string, int>
        {
            {"CaseCreation", 1},
            {"Process", 2}
        };

        public int? GetPhaseTypeFromString(string phaseTypeName)
        {
            // Matching is case-sensitive, so "process" yields null rather than 2; a null name
            // makes ContainsKey throw ArgumentNullException.
            if (!_phaseTypesDictionary.ContainsKey(phaseTypeName))
            {
                return null;
            }
            return _phaseTypesDictionary[phaseTypeName];
        }
    }
}
