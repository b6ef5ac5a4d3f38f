using System;

namespace Prirenor.Metadata.Organization
{
    /// <summary>
    /// One membership condition of a user group: the users that have all the given organization
    /// values (and belong to the given group), included or, with Exclude, excluded.
    /// </summary>
    public class Condition
    {
        public Guid? Area { get; set; }

        public Guid? Skill { get; set; }

        public Guid? Role { get; set; }

        public Guid? Position { get; set; }

        public Guid? Organization { get; set; }

        public Guid? Location { get; set; }

        public Guid? UserGroup { get; set; }

        public bool? Exclude { get; set; }
    }
}
