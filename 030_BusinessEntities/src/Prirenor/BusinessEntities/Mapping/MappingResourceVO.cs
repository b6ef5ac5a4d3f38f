/*
 * Plain value holder for one mapped resource, with value, name, type, JSON and Guid, not mapped to
 * any table.
 */
using System;

namespace PrireNor.BusinessEntities.Mapping
{
    public class MappingResourceVO
    {
        public string Value { set; get; }
        public string Name { set; get; }
        public string Type { set; get; }
        public string Json { set; get; }
        public Guid Guid { set; get; }
    }
}
