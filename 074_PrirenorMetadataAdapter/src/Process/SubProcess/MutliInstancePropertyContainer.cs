/*
 * Holds the guids of multi-instance properties queued for deletion, in a list that starts empty so
 * callers can append without a null check.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;

namespace Prirenor.Metadata.Adapter.Process.SubProcess
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
    internal class MutliInstancePropertyContainer : IMutliInstancePropertyContainer
    {
        public List<Guid> PropertiesToDelete { get; set; }

        public MutliInstancePropertyContainer()
        {
            PropertiesToDelete = new List<Guid>();
        }
    }
}
