/*
 * Declares handler delegates for before and after three events: creating a process, creating a
 * work item and assigning a work item. Each handler takes a sender and the event args type that
 * matches its event.
 */
namespace PrireNor.WFES.TP
{
    public delegate void PreCreateProcess(object sender, CCreateProcessEventArgs e);
    public delegate void PostCreateProcess(object sender, CCreateProcessEventArgs e);

    public delegate void PreCreateWorkItem(object sender, CCreateWorkItemEventArgs e);

    public delegate void PostCreateWorkItem(object sender, CCreateWorkItemEventArgs e);

    public delegate void PreAssignateWorkItem(object sender, CAssignateWorkItemEventArgs e);

    public delegate void PostAssignateWorkItem(object sender, CAssignateWorkItemEventArgs e);
}
