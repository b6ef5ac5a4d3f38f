using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Forms
{
    /// <summary>
    /// A device of the metadata catalog: the hardware codes that get the device's specific forms
    /// (031's SpecificFormService maps each code to the device). Only the member the code reads.
    /// </summary>
    public class Device : MetadataObjectAdapter
    {
        public override Objects Type => Objects.Device;

        public List<string> HardwareCode { get; set; }
    }
}
