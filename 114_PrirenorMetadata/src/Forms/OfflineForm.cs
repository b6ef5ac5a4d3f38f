using Prirenor.Catalog;

namespace Prirenor.Metadata.Forms
{
    /// <summary>
    /// A form of the metadata catalog made for offline (mobile) devices.
    /// </summary>
    public class OfflineForm : Form
    {
        public override Objects Type
        {
            get { return Objects.OfflineForm; }
        }
    }
}
