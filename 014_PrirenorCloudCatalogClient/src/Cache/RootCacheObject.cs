/*
 * Flat record of one catalog object as the root cache indexes it; TypeId holds 0 when the source
 * gave no type.
 */
using System;

namespace Prirenor.Cloud.Catalog.Client.Cache
{
    public class RootCacheObject
    {
        public Guid Id { get; set; }
        public Guid? ParentId { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public int TypeId { get; set; }
        public string HashCode { get; set; }
        public bool? DeployOnParent { get; set; }
        public int ChangeSetId { get; set; }
    }
}
