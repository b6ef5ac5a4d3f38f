/*
 * Delegate type for void callbacks that receive one root Guid.
 */
using System;

namespace Prirenor.Cloud.Catalog.Proxy
{
    public delegate void InstancePerRootCreatedHandler(Guid root);
}
