/*
 * Renders a DefinitionItem as a single empty <definition> element carrying its id, its escaped
 * names, its numeric data type and use, and the related entity id.
 */
using System;
using System.Security;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem
{
    [Serializable]
    public class DefinitionParserItem
    {
        public string getXML(DefinitionItem definitionNode)
        {
            // An attached related-entity object wins; otherwise the stored integer is used, in the
            // same way as ArgumentParser.
            int idRelatedEntityValue = (definitionNode.IdRelatedEntity != null) ? definitionNode.IdRelatedEntity.Id : definitionNode.IdRelatedEntityValue;
            string xmlDefinition = "<definition id=\"" + definitionNode.Definition.idBADefinition + "\" name=\"" + SecurityElement.Escape(definitionNode.Definition.definitionName) +
            "\" displayName=\"" + SecurityElement.Escape(definitionNode.DisplayName) + "\" dataType=\"" + (int)definitionNode.DataType + "\" use=\"" + (int)definitionNode.Use + "\" idRelatedEntity=\"" + idRelatedEntityValue + "\"></definition>";
            return xmlDefinition;
        }
    }
}
