/*
 * Defines equality, hashing and ordering for connection string definitions: two are equal when
 * provider types match and connection strings match ignoring case, which is how
 * CConfigurationCache keys its dictionary.
 */
using System;
using System.Collections.Generic;
using Prirenor.DA.Defs;

namespace Prirenor.DA
{
    /// <summary>
    /// Connection string definition comparer
    /// </summary>
    internal class CConnectionStringDefinitionComparer : IEqualityComparer<CConnectionStringDefinition>, IComparer<CConnectionStringDefinition> {

        public CConnectionStringDefinitionComparer() {
        }

        public bool Equals(CConnectionStringDefinition obj1, CConnectionStringDefinition obj2) {
            bool bResult;
            if (obj1 == null && obj2 == null) {
                bResult = true;
            }
            else if (obj1 == null || obj2 == null) {
                bResult = false;
            }
            else {
                bResult = obj1.ProviderType == obj2.ProviderType && string.Equals(obj1.ConnectionString, obj2.ConnectionString, StringComparison.OrdinalIgnoreCase);
            }
            return bResult;
        }

        public int GetHashCode(CConnectionStringDefinition obj) {
            if (obj == null) { throw new System.ArgumentNullException(); }
            const ushort magicPrime = 29;
            // The hash is the provider hash times 29 plus a case-insensitive string hash, so
            // strings differing only in case get equal hashes, as Equals requires; a null
            // connection string makes the string hash throw ArgumentNullException.
            return obj.ProviderType.GetHashCode() * magicPrime + StringComparer.OrdinalIgnoreCase.GetHashCode(obj.ConnectionString);
        }

        public int Compare(CConnectionStringDefinition obj1, CConnectionStringDefinition obj2) {
            int iResult;
            if (obj1 == null || obj2 == null) {
                // If either side is null, the default comparer decides, placing null before any
                // instance and treating two nulls as equal.
                iResult = Comparer<CConnectionStringDefinition>.Default.Compare(obj1, obj2);
            }
            else {
                // Otherwise provider type orders first, and the connection string, compared
                // ignoring case, breaks ties.
                iResult = Comparer<EProviderType>.Default.Compare(obj1.ProviderType, obj2.ProviderType);
                if (iResult == 0) {
                    iResult = String.Compare(obj1.ConnectionString, obj2.ConnectionString, StringComparison.OrdinalIgnoreCase);
                }
            }
            return iResult;
        }
    }
}
