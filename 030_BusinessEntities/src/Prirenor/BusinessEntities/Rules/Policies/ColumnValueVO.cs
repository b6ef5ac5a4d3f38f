/*
 * Holds a single name and string value pair, serializable together with the objects containing it.
 */
using System;
using Prirenor.BusinessEntities;
using Prirenor.BusinessEntities.Rules.Policies;

namespace Prirenor.BusinessEntities.Rules.Policies
{
    [System.Serializable]
    public class ColumnValueVO
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
