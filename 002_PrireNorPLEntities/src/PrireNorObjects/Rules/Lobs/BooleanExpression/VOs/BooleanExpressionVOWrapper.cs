/*
 * Binds a Rule to its boolean expression, held as an XmlElementVO tree, through ValueObjectWrapper
 * with BooleanExpressionManagerVO as the converter. One constructor starts from the serialized
 * string and the other from an existing tree.
 */
using System;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.ManagerVOs;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.VOs
{
    public class BooleanExpressionVOWrapper : ValueObjectWrapper<Rule, XmlElementVO, BooleanExpressionManagerVO, String>
    {
        public BooleanExpressionVOWrapper(Rule bussinessEntity, String formatSerialize, IPersistenceManager persistenceManager) : base(bussinessEntity, formatSerialize, persistenceManager)
        {
        }

        public BooleanExpressionVOWrapper(Rule bussinessEntity, XmlElementVO valueObject, IPersistenceManager persistenceManager) : base(bussinessEntity, valueObject, persistenceManager)
        {
        }
    }
}
