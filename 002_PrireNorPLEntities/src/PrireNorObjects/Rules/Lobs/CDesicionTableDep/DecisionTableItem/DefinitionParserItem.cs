using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem
{
    [Serializable]
    public class DefinitionParserItem
    {
        public string getXML(DefinitionItem definitionNode)
        {
            // A loaded related entity's id takes precedence over the stored raw id.
            int idRelatedEntityValue = (definitionNode.IdRelatedEntity != null) ? definitionNode.IdRelatedEntity.Id : definitionNode.IdRelatedEntityValue;
            string xmlDefinition = "<definition id=\"" + definitionNode.Definition.idBADefinition + "\" name=\"" + definitionNode.Definition.definitionName +
            "\" displayName=\"" + definitionNode.DisplayName + "\" dataType=\"" + (int)definitionNode.DataType + "\" use=\"" + (int)definitionNode.Use + "\" idRelatedEntity=\"" + idRelatedEntityValue + "\"></definition>";
            return xmlDefinition;
        }
    }
}
