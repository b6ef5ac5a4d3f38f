/*
 * Immutable pair of a Guid id and a name, both fixed by the constructor through private setters.
 */
using System;

namespace Prirenor.Interfaces.Rules
{
    public class FamilyInfo
    {
        public Guid Id
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        public FamilyInfo(Guid id, string name)
        {
            Id = id;
            Name = name;
        }
    }

}
