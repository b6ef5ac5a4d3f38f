/*
 * Kinds of presentation action, with explicit codes from None 0 through Text 4.
 */
namespace Prirenor.Metadata.Adapter.Process
{
    internal enum PresentationActionType
    {
        None = 0,
        Link = 1,
        File = 2,
        Image = 3,
        Text = 4
    }
}
