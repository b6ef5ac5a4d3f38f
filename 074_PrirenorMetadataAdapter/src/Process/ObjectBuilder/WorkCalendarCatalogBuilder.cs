/*
 * Builds a work calendar catalog object by deserializing the change-set content with the injected
 * metadata serializer, reading the content as a WorkCalendar.
 */
using Prirenor.Metadata.ProcessEngine.Calendar;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Interfaces;

namespace Prirenor.Metadata.Adapter.Process.ObjectBuilder
{
    internal class WorkCalendarCatalogBuilder : ICatalogObjectBuilder
    {
        private readonly IMetadataSerializer _metadataSerializer;

        public WorkCalendarCatalogBuilder(IMetadataSerializer metadataSerializer)
        {
            _metadataSerializer = metadataSerializer;
        }

        public MetadataObjectAdapter MapChangeSetToCatalogObject(string content)
        {
            return _metadataSerializer.Deserialize<WorkCalendar>(content);
        }
    }
}
