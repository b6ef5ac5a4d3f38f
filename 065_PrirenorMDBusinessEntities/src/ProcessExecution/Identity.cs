/*
 * Lightweight runtime types that describe a process execution. A Process links its credential,
 * definition, organization, creator and application properties. An optional Guid marks it as an ad
 * hoc process. ApplicationProperties is a Hashtable, so it holds any keyed values as well as its
 * typed entity and Disposed flag.
 */
using System;
using System.Collections;

namespace Prirenor.MD.BusinessEntities.ProcessExecution
{
    public class Credential
    {
        public int UserId { get; set; }
    }

    public class User
    {
        public int Id { get; set; }
    }

    public class Organization
    {
        public int Id { get; set; }
    }

    public class Phase
    {
        public PhaseType Type { get; set; }
    }

    public class Task
    {
        public Phase Phase { get; set; }
        public int Id { get; set; }
        public Guid Guid { get; set; }
        /// <summary>
        /// Nullable; it stays null unless an ad hoc task id is assigned.
        /// </summary>
        public Guid? AdhocTaskId { get; set; }
    }

    public class ProcessDefinition
    {
        public int WorkflowClassId { get; set; }
        public int Id { get; set; }
    }

    public class ApplicationProperties : Hashtable
    {
        /// <summary>
        /// Refers to the Entity class declared in this file, not the metadata Entity of the
        /// Entities namespace.
        /// </summary>
        public Entity AppEntity { get; set; }
        public bool Disposed { get; set; }
    }

    public class Process
    {
        public int Id { get; set; }
        public Credential Credential { get; set; }
        public ProcessDefinition ProcessDefinition { get; set; }
        public Organization Organization { get; set; }
        public User Creator { get; set; }
        public bool AssignationsSkipped { get; set; }
        public ApplicationProperties ApplicationProperties { get; set; }
        public Guid? AdhocProcessId { get; set; }
        /// <summary>
        /// Derived, not stored: true exactly when AdhocProcessId has a value, so null gives false.
        /// </summary>
        public bool IsAdhocProcess { get { return AdhocProcessId.HasValue; } }
    }

    public class Entity
    {
        /// <summary>
        /// Typed as object, so a key of any type fits, and value-type keys are boxed.
        /// </summary>
        public object SurrogateKeyValue { get; set; }
        public bool Disabled { get; set; }
    }
}
