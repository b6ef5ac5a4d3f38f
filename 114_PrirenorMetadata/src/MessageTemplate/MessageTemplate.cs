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
    }
}
