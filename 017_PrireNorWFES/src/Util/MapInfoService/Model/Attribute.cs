/*
 * Describes one entity attribute as a plain settable record: its name, data type, render type, and
 * whether it takes a file or an image upload.
 */
using Prirenor.BusinessEntities.Forms;
using Prirenor.DA.Defs;

namespace PrireNor.WFES.Util.MapInfoService.Model
{
    public class Attribute
    {
        public string Name { get; set; }

        public EDataType Type { get; set; }

        public RenderType DisplayType { get; set; }

        public bool IsFileUpload { get; set; }

        public bool IsImageUpload { get; set; }
    }
}
