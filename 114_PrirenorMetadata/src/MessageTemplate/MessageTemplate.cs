using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.MessageTemplate
{
    /// <summary>
    /// A message template.
    /// </summary>
    public class MessageTemplate : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.MessageTemplate; }
        }

        /// <summary>XPath of the recipients.</summary>
        public string To { get; set; }

        public string From { get; set; }

        public string Cc { get; set; }

        public string Bcc { get; set; }

        public bool CopyCurrentAsignee { get; set; }

        public bool MultipleMessages { get; set; }

        /// <summary>Entity the recipients XPath starts from; null when it starts from the case.</summary>
        public System.Guid? ToContextEntity { get; set; }

        /// <summary>Context entity of every mail of the template; null when each mail gives its own.</summary>
        public System.Guid? GuidContextEntity { get; set; }

        public System.Collections.Generic.List<GridMessageTemplate> Grids { get; set; } = new System.Collections.Generic.List<GridMessageTemplate>();

        public System.Collections.Generic.List<MailMessageTemplate> Mails { get; set; } = new System.Collections.Generic.List<MailMessageTemplate>();

        /// <summary>The id of the template in the older message-template tables (017 CMailer looks templates up by it).</summary>
        public string LegacyId { get; set; }
    }
}
