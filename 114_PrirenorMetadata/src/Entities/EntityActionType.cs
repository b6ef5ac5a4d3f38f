namespace Prirenor.Metadata.Entities
{
    /// <summary>
    /// What an entity action does.
    /// </summary>
    public class EntityActionType
    {
        public EnumEntityActionType Type { get; set; }
        // The form the action opens (035's EntityActionsExpression lists it).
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
    }

    /// <summary>
    /// To whom an entity action is offered.
    /// </summary>
    public class WhoEntityAction
    {
    }

    /// <summary>
    /// An object related to a stakeholder context.
    /// </summary>
    public class RelatedObject
    {
    }
}
