/*
 * Defines how a condition item is turned into XML text and into an argument list. getArguments
 * returns a non-generic ArrayList, so its elements come back typed as object.
 */
using System.Collections;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.PreconditionItem.Interfaces;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.PreconditionItem.Parsers
{
    public interface IConditionParser
    {        
        string getXML(IConditionItem conditionVO);
        ArrayList getArguments(IConditionItem conditionVO);
    }
}
