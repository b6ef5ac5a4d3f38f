/*
 * Serializes one decision-table argument into an <argument> XML fragment. A bound definition is
 * handed to DefinitionParserItem and a nested function call to FunctionParser, which calls back
 * here for each of the function's own arguments. Anything else is written inline as a literal
 * <element>.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem
{
    [Serializable]
    public class ArgumentParser
    {
        /// <summary>
        /// Shorter overload used by CellParserItem and FunctionParser; it forwards null columns and
        /// an order of -1.
        /// </summary>
        public string getXML(ArgumentItem argument)
        {
            return this.getXML(argument, null, -1);
        }

        public string getXML(ArgumentItem argument, List<ColumnItem> columns, int order)
        {
            string xmlArgument = "<argument dataType=\"" + (int)argument.DataType + "\" displayName=\"" + HttpUtility.HtmlEncode(argument.DisplayName) + "\">";
            // Only one inner form is written. A definition wins over a function, and a literal is
            // written only when both are null.
            if (argument.Definition != null)
            {
                DefinitionParserItem definitionParser = new DefinitionParserItem();
                xmlArgument += definitionParser.getXML(argument.Definition);
            }
            else if (argument.Function != null)
            {
                FunctionParser functionParser = new FunctionParser();
                xmlArgument += functionParser.getXML(argument.Function);
            }
            else
            {                
                string value = Convert.ToString(argument.Value.Value);
                // An attached RelatedEntity object takes precedence over the stored integer id, so
                // the emitted id follows the loaded object when one exists.
                int idRelatedEntityValue = (argument.RelatedEntity != null) ? argument.RelatedEntity.Id : argument.IdRelatedEntityValue;
                xmlArgument += "<element value=\"" + HttpUtility.HtmlEncode(value) + "\" dataType=\"" + (int)argument.DataType + "\" idRelatedEntity=\"" + idRelatedEntityValue + "\" visibleValue=\"" + HttpUtility.HtmlEncode(argument.VisibleValue) + "\"></element>";
            }
            xmlArgument += "</argument>";
            return xmlArgument;
        }
    }
}
