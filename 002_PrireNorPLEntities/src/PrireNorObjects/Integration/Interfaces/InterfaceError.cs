using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces
{
    /// <summary>
    /// Final class that represents an interface error
    /// </summary>
    [Table("BAInterfaceError", TableContentType.Data)]
    public abstract class InterfaceError
    {
        /// <summary>
        /// Interface error id
        /// </summary>
        [Column("idInterfaceError", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int Id { get; set; }

        /// <summary>
        /// Gets or sets the Interface Parameter (One Interface Error is related to only One InterfaceParameter)
        /// </summary>
        [Column("idInterfaceParams", CanBeNull = false)]
        [CompositionMultipleRelationOwner(true)]
        public abstract InterfaceParameter InterfaceParameter { get; set; }

        /// <summary>
        /// Interface error name
        /// </summary>
        [Column("errorName")]
        [TypeColumn("Name")]
        public abstract string Name { get; set; }

        /// <summary>
        /// Interface error xml x path to check
        /// </summary>
        [Column("xmlXPathToCheck")]
        public abstract string XmlXPathToCheck { get; set; }

        /// <summary>
        /// Interface error to display
        /// </summary>
        [Column("xmlXPathToDisplay")]
        public abstract string XmlXPathToDisplay { get; set; }

        /// <summary>
        /// Operator used to check the value
        /// </summary>
        [Column("BAOperator")]
        public abstract System.Nullable<int> BAOperator { get; set; }

        /// <summary>
        /// xmlXPathToCheck value
        /// </summary>
        [Column("ValueToCheck")]
        public abstract string ValueToCheck { get; set; }

        /// <summary>
        /// Action to take
        /// </summary>
        [Column("BAAction")]
        public abstract System.Nullable<int> BAAction { get; set; }

        /// <summary>
        /// Transition
        /// </summary>
        [ReferenceRelationUsed(true)]
        [Column("idTransition")]
        public abstract Transition Transition { get; set; }

        /// <summary>
        /// Interface error guid
        /// </summary>
        [Column("guidInterfaceError", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract System.Guid Guid { get; set; }

        /// <summary>
        /// Interface error deployment state
        /// </summary>
        [Column("dplyInterfaceError", CanBeNull = false)]
        public abstract int dplyInterfaceError { get; set; }
    }
}
