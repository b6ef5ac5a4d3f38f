/*
 * Declares an internal interface with eight members, each of which returns a string and takes no
 * arguments.
 */
namespace Prirenor.Cloud.Catalog.Client.Interfaces
{
    internal interface IQueryHelper
    {
        string GetCatalogConflicts();
        string GetCatalogTree();
        string GetChangesetForRoot();
        string GetIndexedTree();
        string GetObjectContent();
        string GetTagValueTree();
        string GetTransactionLog();
        string InsertTransationLog();
    }
}
