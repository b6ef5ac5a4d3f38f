/*
 * Names three kinds of assignation log entry, numbered 1 to 3.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Constant
{
    public enum AssignationLogTypeDefinition
    {
        Assignee = 1,
        Candidate = 2,
        BestCandidate = 3
    }    
}
