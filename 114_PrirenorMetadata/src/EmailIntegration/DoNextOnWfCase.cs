using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using System;

namespace Prirenor.Metadata.EmailIntegration
{
    /// <summary>
    /// The next step of a workflow case that an e-mail reply carries out.
    /// </summary>
    public class DoNextOnWfCase : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.DoNextOnWfCase; }
        }

        public bool Enable { get; set; }

        public Guid IdMessageTemplate { get; set; }

        public XpathReference CommentXpath { get; set; }

        public bool SendEmailConfirmation { get; set; }

        public bool SendEmailOnError { get; set; }
    }
}
