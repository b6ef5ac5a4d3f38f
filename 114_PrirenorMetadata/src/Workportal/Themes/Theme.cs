using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Workportal.Themes
{
    /// <summary>
    /// A work portal theme as a metadata object (072's ThemeHandlerFacade). The published and
    /// predefined flags are what 001's ThemeServices reads from the "published" and "type"
    /// (= "predefined") keys of a catalog theme's json; "published" is also the tag the published
    /// theme is looked up by.
    /// </summary>
    public class Theme : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.Theme; }
        }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public bool Published { get; set; }

        public bool Predefined { get; set; }
    }
}
