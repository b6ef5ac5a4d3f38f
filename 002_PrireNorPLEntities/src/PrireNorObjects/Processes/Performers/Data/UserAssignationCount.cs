using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Data
{
    /// <summary>
    /// Represents the count of assignations that a user has on other users in terms of assignation rules
    /// </summary>
    [TableAttribute("UserAssignCount", TableContentType.Data)]
    public abstract class UserAssignationCount
    {
        /// <summary>
        /// Identifies the structure as an Identity
        /// </summary>
        [Column("idUser", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract Int32 idUser { get; set; }

        /// <summary>
        /// Gets or sets the count of the user assignation
        /// </summary>
        /// <value>An <see cref="Int32"/> value that depicts the user assignation count.</value>
        [Column("UserAssignCount", CanBeNull = false)]
        public abstract Int32 UserAssignCount { get; set; }
    }
}
