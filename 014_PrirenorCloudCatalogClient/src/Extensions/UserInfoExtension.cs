/*
 * Extension methods that give a CatalogClient a user id and a group list. Both ignore the client
 * they are called on and return the same fixed Guids on every call.
 */
using Prirenor.Cloud.Catalog.Common.ObjectDefinition;
using Prirenor.Cloud.Catalog.Common.Exceptions.Client;
using System.Collections.Generic;
using System;

namespace Prirenor.Cloud.Catalog.Client.Extensions
{
    internal static class UserInfoExtension
    {
        internal static Guid CurrentUserId(this CatalogClient localServer)
        {
            return Guid.Parse("cd4b18b6-a770-42cc-8cc9-f0a10ce2baf2");
        }

        internal static List<Guid> CurrentGroups(this CatalogClient localServer)
        {
            // Builds a new list on each call, so a caller can change the result without affecting
            // later calls.
            return new List<Guid>()
            {
                Guid.Parse("8145b5e3-162b-4993-a8c7-92a5a42f5798"),
                Guid.Parse("09c27cd3-bd62-4666-9b92-20ec54068c96")
            };
        }
    }
}
