namespace Prirenor.Metadata.Entities
{
    /// <summary>
    /// What an entity action does.
    /// </summary>
    public class EntityActionType
    {
        public EnumEntityActionType Type { get; set; }
        // The process the action starts, by its class's guid (122's executors start a case of it; 035's EntityActionsExpression lists it).
        public System.Guid Reference { get; set; }
    }

    /// <summary>
    /// Kind of an entity action, ex. Create, Update.
    /// </summary>
    public enum EnumEntityActionType
    {
        Create,
        Update
    }

    /// <summary>
    /// Where an entity action runs, ex. Runtime, Process.
    /// </summary>
    public enum EntityActionMode
    {
        Runtime,
        Process
    }

    /// <summary>
    /// Whether an entity action applies to one instance or to a collection.
    /// </summary>
    public enum MultiplicityType
    {
        Singular,
        Collection
    }

    /// <summary>
    /// When an entity action is offered.
    /// </summary>
    public class WhenEntityAction
    {
        /// <summary>Whether the action is offered only in the listed processes (072's filter).</summary>
        public bool ShowInProcesses { get; set; }

        /// <summary>Guids of the process classes the action is offered in.</summary>
        public System.Collections.Generic.List<System.Guid> Processes { get; set; }
    }

    /// <summary>
    /// To whom an entity action is offered.
    /// </summary>
    public class WhoEntityAction
    {
        /// <summary>Guids of the stakeholders the action is offered to; none means everyone (072's filter).</summary>
        public System.Collections.Generic.List<System.Guid> Stakeholders { get; set; }
    }

    /// <summary>
    /// An object related to a stakeholder context.
    /// </summary>
    public class RelatedObject
    {
    }
}
