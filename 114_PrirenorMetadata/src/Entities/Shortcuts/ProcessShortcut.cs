/*
 * Stored shortcut that names the process it starts by id, with an optional condition id, a display
 * name, an image and an enable switch. Its name is localizable, since ProcessShortcut is among the
 * localizable kinds.
 */
using System;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Entities.Shortcuts
{
    /// <summary>
    /// A shortcut that starts a process.
    /// </summary>
    public class ProcessShortcut : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.ProcessShortcut; }
        }

        public string DisplayName { get; set; }

        public bool Enable { get; set; }

        public string Image { get; set; }

        public Guid Process { get; set; }

        public Guid? Condition { get; set; }
    }
}
