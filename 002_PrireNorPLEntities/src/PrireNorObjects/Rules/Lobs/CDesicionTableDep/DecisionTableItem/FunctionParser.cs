/*
 * Turns a FunctionItem into a <function> element containing one <argument> per argument. It also
 * produces independent copies of functions for FunctionManagerItem.getFunctions.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem
{
    [Serializable]
    public class FunctionParser
    {
        public string getXML(FunctionItem function)
        {
            // numberOfArguments comes from NumberOfParameters, the count captured when the
            // function was built, not from the current Arguments list.
            string xmlFunction = "<function id=\"" + function.Id + "\" name=\"" + function.Name + "\" dataType=\"" + (int)function.DataType + "\" numberOfArguments=\"" + function.NumberOfParameters + "\" >";
            foreach (ArgumentItem argument in function.Arguments)
            {
                ArgumentParser argumentParser = new ArgumentParser();
                xmlFunction += argumentParser.getXML(argument);
            }
            xmlFunction += "</function>";
            return xmlFunction;
        }

        public object Clone(FunctionItem function)
        {
            // The original list is passed only so that the constructor records the same parameter
            // count. It is then replaced by a new list so the clone does not share the original's
            // collection.
            FunctionItem clone = new FunctionItem(function.Id, function.Name, function.DisplayName, function.DataType, function.Arguments, function.IsLibraryRule);
            clone.Arguments = new List<ArgumentItem>();
            foreach (ArgumentItem argument in function.Arguments)
            {
                ArgumentItem argumentClone = new ArgumentItem(argument.DisplayName, argument.VisibleValue, argument.DataType, argument.Value);
                argumentClone.Definition = argument.Definition;
                // Nested function arguments are cloned recursively, while definitions are carried
                // over as they are.
                if (argument.Function != null)
                {
                    argumentClone.Function = (FunctionItem)this.Clone(argument.Function);
                }
                clone.Arguments.Add(argumentClone);
            }
            return clone;
        }
    }
}
