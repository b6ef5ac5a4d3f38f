/*
 * Writes a Set statement as an executionStatement element whose type attribute holds the integer
 * value of Set. Inside it come a definition element and then the argument's markup from
 * ArgumentParser, which Model.LoadSetExecutionStatement reads back by position.
 */
using System;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPolicyRuleDep.PolicyRuleItem.Interfaces;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPolicyRuleDep.PolicyRuleItem
{
    [Serializable]
    public class SetExecutionStatementParser : IExecutionStatementParser
    {

        public string getXML(IExecutionStatementItem executionStatement)
        {
            // A null input, and an item of any other statement type, is rejected with an exception
            // rather than written.
            if (executionStatement == null)
                throw new ArgumentNullException("executionStatement is null");

            SetExecutionStatementItem executionStatementVO = executionStatement as SetExecutionStatementItem;
            if (executionStatementVO == null)
                throw new InvalidCastException("Must be SetExecutionStatementItem");

            String xml = "<executionStatement executionStatementType=\"" +
                         (int)EExecutionStatementType.Set + "\">";

            // A definition with no related entity is written with idRelatedEntity -1.
            int idRelatedEntity = executionStatementVO.Definition.IdRelatedEntity != null ? executionStatementVO.Definition.IdRelatedEntity.Id : -1;
            // Text attribute values are XML-escaped before being concatenated.
            xml += "<definition id=\"" + executionStatementVO.Definition.Definition.idBADefinition + "\"" +
                                " name=\"" + System.Security.SecurityElement.Escape(executionStatementVO.Definition.Definition.definitionName) + "\""+
                                " displayName=\"" + System.Security.SecurityElement.Escape(executionStatementVO.Definition.DisplayName) + "\"" +
                                " dataType=\"" + (int)executionStatementVO.Definition.DataType + "\"" +
                                " use=\"" + (int)executionStatementVO.Definition.Use + "\"" +
                                " idRelatedEntity=\"" + idRelatedEntity + "\"" +
                                "></definition>";

            // The argument markup follows the definition, so it becomes the statement's second
            // child, where the loader expects it.
            ArgumentParser arg = new ArgumentParser();
            xml += arg.getXML(executionStatementVO.Argument);

            xml += "</executionStatement>";

            return xml;
        }

    }
}
