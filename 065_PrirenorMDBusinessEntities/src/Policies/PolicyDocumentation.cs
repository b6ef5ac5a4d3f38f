/*
 * Metadata object that carries documentation as a file name, RTF text and raw bytes. It supports
 * overriding and deploys with its parent.
 */
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Entities;
using System;

namespace Prirenor.MD.BusinessEntities.Policies
{
    public class PolicyDocumentation : MetadataObject
    {
        public string FileName { get; set; }
        public string Rtf { get; set; }
        /// <summary>
        /// XmlSerializer writes a byte array as base64 text, and a null array is written as no
        /// data.
        /// </summary>
        public byte[] Documentation { get; set; }
        
        public override Objects Type
        {
            get { return Objects.PolicyDocumentation; }
        }

        public override OverrideStyle OverrideStyle
        {
            get { return OverrideStyle.Override; }
        }

        public PolicyDocumentation() : base(Guid.Empty, string.Empty)
        {
            DeployOnParent = true;
        }

        public PolicyDocumentation(Guid id, string name) : base(id, name)
        {
            DeployOnParent = true;
        }
    }
}
