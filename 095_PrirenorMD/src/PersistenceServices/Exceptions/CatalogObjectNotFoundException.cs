/*
 * Exception type with only a parameterless constructor, so it carries the default message.
 */
namespace Prirenor.MD.PersistenceServices.Exceptions
{
    using System;

    [Serializable]
    public class CatalogObjectNotFoundException : Exception
    {
        public CatalogObjectNotFoundException()
        {
        }
    }
}
