/*
 * Fetches a mapping as a string, looked up by its Guid.
 */
using System;

namespace PrireNor.MappingComponent.Services
{
    public interface IMappingDataLoaderService
    {
        string LoadMapping(Guid guid);
    }
}
