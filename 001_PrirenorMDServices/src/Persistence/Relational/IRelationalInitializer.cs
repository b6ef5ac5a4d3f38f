/*
 * A member-less IInitializer under Persistence.Relational, a type of its own beside
 * IInternalInitializer even though both only inherit.
 */
using Prirenor.Injection.Attributes;
using Prirenor.MD.Services.Persistence.Initialization;
using Prirenor.MD.Services;
using Prirenor.MD.Services.Policies;
using Prirenor.MD.Persistence;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;

namespace Prirenor.MD.Services.Persistence.Relational
{
    public interface IRelationalInitializer : IInitializer
    {

    }
}
