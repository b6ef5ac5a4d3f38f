/*
 * Codes for content-manager actions. The values are not contiguous: Delete, Checkout,
 * CancelCheckout and Edit sit at 4000 to 4003, while the others run from 1 to 8.
 */
namespace PrireNor.Defs
{
    public class CECMOperations
    {
        public enum ECMOperations
        {
            ShowUploadForm = 1,
            ShowEditMetadataForm = 2,
            ViewFile = 3,
            Delete = 4000,
            Edit = 4003,
            UploadContent = 4,
            ShowUploadContentForm = 5,
            Upload = 6,
            Update = 7,
            Checkin = 8,
            Checkout = 4001,
            CancelCheckout = 4002
        }
    }
}
