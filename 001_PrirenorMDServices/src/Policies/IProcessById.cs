/*
 * Declares a single check of whether an item with the given guid exists.
 */
using System;

namespace Prirenor.MD.Services.Policies
{
    public interface IProcessById
    {
        bool ExistsById(Guid id);

    }
}
