/*
 * Holds the guids of multi-instance group records to delete; the group-by mapper and the
 * multi-instance handler append to this list.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;

namespace Prirenor.Metadata.Adapter.Process.SubProcess
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class GroupByXpathsContainer : IGroupByXpathsContainer
    {
        public List<Guid> XpathsToDelete { get; set; }

        public GroupByXpathsContainer()
        {
            XpathsToDelete = new List<Guid>();
        }
    }
}
