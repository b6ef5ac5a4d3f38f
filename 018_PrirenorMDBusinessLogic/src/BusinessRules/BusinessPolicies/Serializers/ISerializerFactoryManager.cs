// Port of PrireNor.DataServices.Rules.Policies.ISerializerFactoryManager (086) to the Prirenor.BusinessEntities value objects the
// JSON policy mappers use; 086's version works on the PrireNor.BusinessEntities ones.
using System;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    public interface ISerializerFactoryManager
    {
        /// <summary>
        /// Picks the serializer factory that matches a stored format version; null means no version
        /// was given.
        /// </summary>
        ISerializerFactory GetSerializerFactory(Nullable<int> version);
    }
}
