using System;

namespace PrireNor.PL.PersistenceEngine.Attributes
{
    /// <summary>
    /// Type of table.
    /// </summary>
    public enum TableContentType
    {
        /// <summary>
        /// The data is constant over the application lifecycle.
        /// </summary>
        Constant,

        /// <summary>
        /// The data is used to describe the schema of the database
        /// and application's features.
        /// </summary>
        Metadata,

        /// <summary>
        /// The data will be used by the application.
        /// </summary>
        Data,

        /// <summary>
        /// The data is used to register the actions performed by the system.
        /// </summary>
        Log,

        /// <summary>
        /// Uninizialized type of table.
        /// </summary>
        Undefined
    }

    /// <summary>
    /// Defines what kind of reference is being used to load the object.
    /// </summary>
    public enum ReferencingMethodType
    {
        /// <summary>
        /// The reference has been defined by the primary key.
        /// </summary>
        ById,

        /// <summary>
        /// The reference has been defined by a query.
        /// </summary>
        ByName
    }

    /// <summary>
    /// Association role as compossition.
    /// </summary>
    public enum CompositionAssociationRole
    {
        /// <summary>
        /// The entity has a reference to its collection members.
        /// </summary>
        Owner,

        /// <summary>
        /// Every member has a property which is a reference to 
        /// the user of this instance.
        /// </summary>
        Parts
    }

    /// <summary>
    /// Defines the cardinality of the association.
    /// </summary>
    public enum AssociationCardinality
    {
        /// <summary>
        /// Single instance of association.
        /// </summary>
        Single,

        /// <summary>
        /// Multiple instances of association.
        /// </summary>
        Multiple
    }

    /// <summary>
    /// Defines how the association has been implemented.
    /// </summary>
    public enum AssociationType
    {
        /// <summary>
        /// Reference association type.
        /// </summary>
        Reference,

        /// <summary>
        /// Composition association type.
        /// </summary>
        Composition,

        /// <summary>
        /// Aggregation association type.
        /// </summary>
        Aggregation,

        /// <summary>
        /// Agrupation (generalization).
        /// </summary>
        Agrupation
    }

    /// <summary>
    /// Reference association role.
    /// </summary>
    public enum ReferenceAssociationRole
    {
        /// <summary>
        /// The property is being used by the user.
        /// </summary>
        Used,

        /// <summary>
        /// The property is holding a user's reference.
        /// </summary>
        User
    }

    /// <summary>
    /// Association role as aggregation.
    /// </summary>
    public enum AggregationAssociationRole
    {
        /// <summary>
        /// The entity has an object which references to the instance's owner.
        /// </summary>
        Owner,

        /// <summary>
        /// The instance's owner has a reference to the member
        /// </summary>
        Parts
    }

    /// <summary>
    /// Assocation role as agrupation.
    /// </summary>
    public enum AgrupationAssociationRole
    {
        /// <summary>
        /// The superclass property that is holding the subclass reference.
        /// </summary>
        Parent,

        /// <summary>
        /// The subclasses property that is holding a reference to the superclass.
        /// </summary>
        Childs,
    }
}
