/*
 * Metadata object for a definition: its kind, expression data type, destination use, an XPath
 * expression, a constant value and an entity. It supports overriding and deploys with its parent.
 */
using System;
using System.Xml.Serialization;
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Entities;
using Prirenor.MD.BusinessEntities.Entities;
using Prirenor.MD.Catalog;

namespace Prirenor.MD.BusinessEntities.Policies
{
    public class Definition : MetadataObject
    {
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public EDefinitionType DefinitionType { get; set; }
        public EDataType ExpressionDataType { get; set; }
        public EDestinationUse DestinationUse { get; set; }
        public XpathElement XPathExpression { get; set; }
        /// <summary>
        /// Nullable, so an unset value is null rather than Guid.Empty.
        /// </summary>
        public Guid? XPathExpressionContextEntity { get; set; }	
        public object ConstantValue { get; set; }
        public Entity Entity { get; set; }
        /// <summary>
        /// Holds only the vocabulary's Guid, whereas Context holds both the Guid and a Vocabulary
        /// object.
        /// </summary>
        public Guid Vocabulary { get; set; }

        /// <summary>
        /// Passes an empty string for the name, so Name is not null after construction.
        /// </summary>
        public Definition() : base(Guid.Empty, string.Empty)
        {
            DeployOnParent = true;
        }

        public Definition(Guid id, string name) : base(id, name)
        {
            DeployOnParent = true;
        }

        // <summary>
        /// <see cref="MetadataObject"/>
        /// </summary>
        public override Objects Type
        {
            get { return Objects.Definition; }
        }

        public override OverrideStyle OverrideStyle
        {
            get { return OverrideStyle.Override; }
        }
    }
}
