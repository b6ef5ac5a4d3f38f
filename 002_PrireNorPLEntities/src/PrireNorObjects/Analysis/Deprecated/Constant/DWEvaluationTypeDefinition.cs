/*
 * Numbers four evaluation kinds from 0: the two Monolytic ones, then the two Bell ones.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Analysis.Deprecated.Constant
{
    public enum DWEvaluationTypeDefinition
    {
        Monolytic_Higher_is_Better = 0,
        Monolytic_Lower_is_Better = 1,
        Bell_Closer_is_Better = 2,
        Bell_Farer_is_Better = 3
    }

}
