using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;
using Vision.Defs;
using PrireNor.PL.Entities.Util.Rules;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem
{
    /// <summary>
    /// This class will be used to manage the edition mode of the .Net rules with a Decision Table.
    /// </summary>
    /// <remarks>
    /// Stereotype : Data model, Module  : Final
    /// </remarks>
    public class Util : AbstractUtil
    {
    }
}
