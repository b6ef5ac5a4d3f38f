/*
 * Registers an IWorkSpaceManager whose only method, AcceptChanges, always throws
 * NotSupportedException, so the interface resolves but accepting workspace changes fails.
 */
using System;
using Prirenor.Injection.Registration;
using Prirenor.MD.Persistence;
using Vision.DA;

namespace Prirenor.AutoTesting.UI
{
    internal class DummyWorkspaceModule : IModule
    {
        public void Configure(IBinder binder)
        {
            binder.RegisterType<IWorkSpaceManager, FakeWorkSpaceManager>();
        }

        internal class FakeWorkSpaceManager : IWorkSpaceManager
        {
            public void AcceptChanges(Prirenor.DA.CConfiguration configuration, ITransactionPersister tmpPersister)
            {
                throw new NotSupportedException();
            }
        }
    }
}
