/*
 * Maps one mapping row for a task, pairing a required Source and Target string with an integer
 * Direction; the task is referred to only by its id, with no association to load it.
 */
using System;
using System.Data.Linq.Mapping;
using Prirenor.Persistence.Mapping;

namespace Prirenor.BusinessEntities.Processes
{
    [Table(Name = "SUBPROCMAPPING")]
    public class SubProcessMapping
    {
        [Column(Name = "idSubProcMapping", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id { get; set; }

        [Column(Name = "direction")]
        public int Direction { get; set; }

        [Column(Name = "source", CanBeNull = false)]
        public string Source { get; set; }

        [Column(Name = "target", CanBeNull = false)]
        public string Target { get; set; }

        /// <summary>
        /// Holds the idTask value as an int, not as a Task object.
        /// </summary>
        [Column(Name = "idTask")]
        public int Task { get; set; }

        /// <summary>
        /// Gets or sets the Guid of the SubProcMapping
        /// </summary>
        [Column(Name = "guidSubprocMapping")]
        public Guid Guid { get; set; } = Guid.NewGuid();

        [Column(Name = "dplySubprocMapping")]
        public MetadataState DeploymentState { get; set; }
    }
}
