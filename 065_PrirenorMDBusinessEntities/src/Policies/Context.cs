/*
 * Metadata object for a context: an XPath, display text, a description, an Entity and its
 * vocabulary. It supports overriding and deploys with its parent.
 */
using System.Xml.Serialization;
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Entities;
using Prirenor.MD.BusinessEntities.Entities;
using Prirenor.MD.Catalog;
using System;

namespace Prirenor.MD.BusinessEntities.Policies
{
    public class Context : MetadataObject
    {
        public XpathElement XPath { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public Entity Entity { get; set; }

        /// <summary>
        /// Excluded from XML, so only IdVocabulary survives XML serialization. This class does not
        /// keep the two in step.
        /// </summary>
        [XmlIgnore]
        public Vocabulary Vocabulary { get; set; }
        public Guid IdVocabulary { get; set; }

        // <summary>
        /// <see cref="MetadataObject"/>
        /// </summary>
        public override Objects Type
        {
            get { return Objects.Context; }
        }

        public override OverrideStyle OverrideStyle
        {
            get { return OverrideStyle.Override; }
        }

        #region Constructors

        /// <summary>
        /// Uses the protected base constructor, so Id is Guid.Empty and Name is null. Definition
        /// and Policy pass an empty string instead.
        /// </summary>
        public Context()
        {
            DeployOnParent = true;
        }

        public Context(Guid id, string name) : base(id, name)
        {
            DeployOnParent = true;
        }

        public Context(Guid id, string name, string displayName) : base(id, name)
        {
            DisplayName = displayName;
            DeployOnParent = true;
        }

        #endregion Constructors
    }
}
