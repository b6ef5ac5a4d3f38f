/*
 * Holds the catalogue of functions offered to decision-table arguments. It has six built-in
 * arithmetic and date functions created once per process, plus library functions built on demand
 * from persisted rules described in XML. Access goes through a lazily created static instance, and
 * clearFunctionCache drops it so that the next getInstance call rebuilds the list. Callers that
 * may edit a function should use getFunctions, which hands out copies made by FunctionParser.
 * getFunction instead returns the shared cached object.
 */
using System;
using System.Collections;
using Vision.Defs;
using System.Xml;
using PrireNor.PL.PersistenceEngine;
using System.Collections.Generic;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem
{
    public class FunctionManagerItem
    {

        private List<FunctionItem> functions;
        private IPersistenceManager _dataSource;

        /// <summary>
        /// Shared by all callers. The persistence manager passed on the first getInstance call is
        /// the one kept, and later arguments are ignored until the cache is cleared.
        /// </summary>
        private static FunctionManagerItem instance;

        public static FunctionManagerItem getInstance(IPersistenceManager persistenceManager)
        {
            if (instance == null)
            {
                instance = new FunctionManagerItem(persistenceManager);
            }
            return instance;
        }

        public static void clearFunctionCache()
        {
            instance = null;
        }

        /// <summary>
        /// Each entry is a FunctionParser.Clone copy with a fresh argument list and recursively
        /// copied nested functions, so callers can fill in argument values without altering the
        /// cached definitions.
        /// </summary>
        public ArrayList getFunctions()
        {
            ArrayList arrayFunctionItems = new ArrayList();

            foreach (FunctionItem func in functions)
            {
                FunctionParser parser = new FunctionParser();
                FunctionItem item = (FunctionItem) parser.Clone(func);
                arrayFunctionItems.Add(item);
            }

            return arrayFunctionItems;
        }

        /// <summary>
        /// Linear search by Id that returns the cached instance itself, or null when no function
        /// has that id; the built-in ids are 1 to 6.
        /// </summary>
        public FunctionItem getFunction(int id)
        {
            foreach (FunctionItem func in functions)
            {
                if (func.Id == id)
                {
                    return func;
                }
            }
            return null;
        }

        /// <summary>
        /// Loads the rule by id and returns null when it does not exist. The return type comes from
        /// the XML node's numeric dataType attribute, and the result is marked as a library rule
        /// and bound to the loaded Rule. A missing dataType attribute throws
        /// NullReferenceException.
        /// </summary>
        public static FunctionItem GetLibraryFunction(int id, XmlNode functionNode, IPersistenceManager dataSource)
        {
            Rule rule = dataSource.Load<Rule>(id, false);
            if (rule == null) 
            {
                return null;
            }
            EDataType datatype = (EDataType) Convert.ToInt32(functionNode.Attributes["dataType"].Value);
            int _id = rule.Id;
            string _name = rule.Name;
            string _dispName  = rule.DisplayName;
            List<ArgumentItem> _arguments = FunctionManagerItem.getLibraryFunctionParameters(_id, functionNode, dataSource);
            FunctionItem result = new FunctionItem(_id, _name, _dispName, datatype, _arguments, true, rule);
            return result;
        }

        /// <summary>
        /// Builds one ArgumentItem per direct &lt;argument&gt; child, in document order, each with
        /// its display name and numeric data type. The item's value holds the dataType attribute's
        /// text, which passes SimpleTypeValue's check because it is a string. A node with no
        /// argument children gives an empty list.
        /// </summary>
        private static List<ArgumentItem> getLibraryFunctionParameters(int idRule, XmlNode functionNode, IPersistenceManager dataSource)
        {
            List<ArgumentItem> arrayParameters = new List<ArgumentItem>();
            XmlNodeList nodeParameters = functionNode.SelectNodes("./argument");
            foreach(XmlNode nodeParameter in nodeParameters)
            {
                string displayName = nodeParameter.Attributes["displayName"].Value;
                EDataType dataType = (EDataType)Convert.ToInt32(nodeParameter.Attributes["dataType"].Value);
                SimpleTypeValue customValue = new SimpleTypeValue();
                customValue.Value = nodeParameter.Attributes["dataType"].Value;
                ArgumentItem parameterItem = new ArgumentItem(displayName, "", dataType, customValue);
                arrayParameters.Add(parameterItem);
            }
            return arrayParameters;
        }

        /// <summary>
        /// Builds the built-in set. Ids 1 to 4 (sum, multiply, substract, divide) each take two Int
        /// arguments and return Int. Ids 5 and 6 (currentDate, currentDateTime) take no arguments
        /// and return DateTime.
        /// </summary>
        private FunctionManagerItem(IPersistenceManager persistenceManager)
        {
            this._dataSource = persistenceManager;
            functions = new List<FunctionItem>();
            FunctionItem function;
            ArgumentItem argument, element;
            List<ArgumentItem> arguments = new List<ArgumentItem>();
            SimpleTypeValue tempValue = new SimpleTypeValue();
            argument = new ArgumentItem("argument1", "", EDataType.Int, tempValue);
            arguments.Add(argument);
            SimpleTypeValue tempValue2 = new SimpleTypeValue();
            element = new ArgumentItem("argument2", "", EDataType.Int, tempValue2);
            arguments.Add(element);
            function = new FunctionItem(1, "sum", "", EDataType.Int, arguments, false);
            functions.Add(function);

            // Each function needs its own new list, because FunctionItem keeps the list it is
            // given; reusing one list would make functions share their arguments.
            arguments = new List<ArgumentItem>();
            SimpleTypeValue tempValue3 = new SimpleTypeValue();
            argument = new ArgumentItem("argument1", "", EDataType.Int, tempValue3);
            arguments.Add(argument);
            SimpleTypeValue tempValue4 = new SimpleTypeValue();
            element = new ArgumentItem("argument2", "", EDataType.Int, tempValue4);
            arguments.Add(element);
            function = new FunctionItem(2, "multiply", "", EDataType.Int, arguments, false);
            functions.Add(function);

            arguments = new List<ArgumentItem>();
            SimpleTypeValue tempValue5 = new SimpleTypeValue();
            argument = new ArgumentItem("argument1", "", EDataType.Int, tempValue5);
            arguments.Add(argument);
            SimpleTypeValue tempValue6 = new SimpleTypeValue();
            element = new ArgumentItem("argument2", "", EDataType.Int, tempValue6);
            arguments.Add(element);
            function = new FunctionItem(3, "substract", "", EDataType.Int, arguments, false);
            functions.Add(function);

            arguments = new List<ArgumentItem>();
            SimpleTypeValue tempValue7 = new SimpleTypeValue();
            argument = new ArgumentItem("argument1", "", EDataType.Int, tempValue7);
            arguments.Add(argument);
            SimpleTypeValue tempValue8 = new SimpleTypeValue();
            element = new ArgumentItem("argument2", "", EDataType.Int, tempValue8);
            arguments.Add(element);
            function = new FunctionItem(4, "divide", "", EDataType.Int, arguments, false);
            functions.Add(function);

            arguments = new List<ArgumentItem>();
            function = new FunctionItem(5, "currentDate", "", EDataType.DateTime, arguments, false);
            functions.Add(function);

            arguments = new List<ArgumentItem>();
            function = new FunctionItem(6, "currentDateTime", "", EDataType.DateTime, arguments, false);
            functions.Add(function);
        }
    }
}
