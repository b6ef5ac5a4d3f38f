/*
 * Kinds of workflow definition element, matching the activity, event, gateway and artifact flow
 * element interfaces.
 */
namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal enum WorkflowDefinitionType
    {
        Activity,
        Event,
        Gateway,
        Artifact
    }
}
