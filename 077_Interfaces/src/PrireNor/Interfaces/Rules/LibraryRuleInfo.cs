/*
 * Immutable identity of a library rule: Guid id, name, optional family and an integer legacy id.
 */
using System;

namespace Prirenor.Interfaces.Rules
{
    public class LibraryRuleInfo
    {
        public Guid Id
        {
            get;
            private set;
        }

        public int LegacyId
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        public FamilyInfo Family
        {
            get;
            private set;
        }

        /// <summary>
        /// An omitted family stays null, and an omitted legacyId becomes 0, which looks the same as
        /// a real 0.
        /// </summary>
        public LibraryRuleInfo(Guid id, string name, FamilyInfo family = null, int legacyId = default(int))
        {
            Id = id;
            Name = name;
            Family = family;
            LegacyId = legacyId;
        }
    }
}
