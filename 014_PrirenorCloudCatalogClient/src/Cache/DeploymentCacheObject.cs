/*
 * Tracks one object's production flag with a saved copy, so a pending change can be committed or
 * rolled back. The saved copy holds the value from construction or from the last commit.
 */
using System;

namespace Prirenor.Cloud.Catalog.Client.Cache
{
    class DeploymentCacheObject
    {
        public Guid Id { get; set; }
        bool ActualIsInProductionState { get; set; }
        bool PreviousIsInProductionState { get; set; }

        public bool IsInProductionState
        {
            get { return ActualIsInProductionState; }
        }

        public DeploymentCacheObject(Guid id, bool initialState)
        {
            Id = id;
            ActualIsInProductionState = initialState;
            PreviousIsInProductionState = initialState;
        }

        public void UpdateCache(bool newState, bool usePreviousValue)
        {
            // With usePreviousValue the flag can only be set, never cleared: if actual is true and
            // newState is false, it stays true; if actual is false and newState is true, it
            // becomes true.
            ActualIsInProductionState = usePreviousValue ? ActualIsInProductionState || newState : newState;
        }

        public void CommitCache()
        {
            PreviousIsInProductionState = ActualIsInProductionState;
        }

        public void RollbackCache()
        {
            ActualIsInProductionState = PreviousIsInProductionState;
        }
    }
}
