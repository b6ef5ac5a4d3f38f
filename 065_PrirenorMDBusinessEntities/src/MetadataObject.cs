/*
 * Common base for every metadata type: an Id, an optional ParentId, a Name, a DeployOnParent flag
 * and a HasOverride flag. Each subclass must supply Type and may override OverrideStyle. The
 * XmlInclude attributes let XmlSerializer read and write the listed policy subtypes when it works
 * through this base type.
 */
using System.Xml.Serialization;
using Prirenor.Catalog.BackwardCompatibility.Entities;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Catalog;
using System;


namespace Prirenor.MD.BusinessEntities
{
    /// <summary>
    /// Abstract base class for metadata objects.
    /// </summary>
    [XmlInclude(typeof(Policies.Definition))]
    [XmlInclude(typeof(Policies.Vocabulary))]
    [XmlInclude(typeof(Policies.Policy))]
    [XmlInclude(typeof(Policies.PolicyDocumentation))]
    [XmlInclude(typeof(Policies.PolicyVersion))]
    [XmlInclude(typeof(Policies.PolicyRule))]
    [XmlInclude(typeof(Policies.RuleTable))]
    [XmlInclude(typeof(Policies.DecisionTable))]
    [XmlInclude(typeof(Policies.Precondition))]
    public abstract class MetadataObject : IMetadataObject
    {
        /// <summary>
        /// Each concrete subclass returns one fixed Objects value that names its kind.
        /// </summary>
        public abstract Objects Type { get; }
        public Guid Id { get; set; }
        /// <summary>
        /// Nullable, so an object without a parent holds null rather than Guid.Empty.
        /// </summary>
        public Guid? ParentId { get; set; }
        public string Name { get; set; }
        public bool DeployOnParent { get; set; }

        /// <summary>
        /// Defaults to NotSupported. Types such as Policy, Context and Definition override this to
        /// return Override.
        /// </summary>
        public virtual OverrideStyle OverrideStyle
        {
            get { return OverrideStyle.NotSupported;}
        }
        public bool HasOverride { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        protected MetadataObject(Guid id, string name)
        {
            // The protected parameterless constructor skips these assignments, so Id stays
            // Guid.Empty and Name stays null.
            Id = id;
            Name = name;
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected MetadataObject()
        {
        }
    }
}
