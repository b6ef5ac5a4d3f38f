/*
 * Supplies a Form from Prirenor.Metadata.Forms through the parameterless GetForm.
 */
using Prirenor.Metadata.Forms;

namespace PrireNor.Web.Interfaces.Render
{
    public interface IMetadataStrategy
    {
        Form GetForm();
    }
}
