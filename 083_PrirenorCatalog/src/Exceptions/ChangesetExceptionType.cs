/*
 * Changeset error kinds; the only kind is exceeding the allowed size.
 */
namespace Prirenor.Catalog.Exceptions
{
    public enum ChangesetExceptionType
    {
        ChangesetExceedsAllowedSize,
    }
}
