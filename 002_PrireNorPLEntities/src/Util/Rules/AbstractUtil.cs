using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem;
using PrireNor.PL.Entities.Validations.Advise;
using Vision.Defs;
using Definition = PrireNor.PL.Entities.PrireNorObjects.Rules.Definition;

namespace PrireNor.PL.Entities.Util.Rules
{
    /// <summary>
    /// This class will be used to manage the edition mode of the .Net rules with a Decision Table.
    /// </summary>
    /// <remarks>
    /// Stereotype : Data model, Module  : Final
    /// </remarks>
    public abstract class AbstractUtil
    {
        /// <summary>
        /// Tags for serializing/deserializing 
        /// </summary>
        private const string INT_TAG = "int:";
        /// <summary>
        /// The leading comma lets one string hold both parts, e.g. "int:12,dec:5". The decimal code
        /// below relies on this exact text to split the parts.
        /// </summary>
        private const string DEC_TAG = ",dec:";
        /// <summary>
        /// Uses '#' as the only separator so the stored text is not tied to any culture, e.g.
        /// 2020-03-04 05:06:07 becomes "2020#03#04#05#06#07". deserializeDateTimeValue tests for
        /// '#' to recognise this form.
        /// </summary>
        private const string DATETIME_FORMAT = "yyyy#MM#dd#HH#mm#ss";

        /// <summary>
        /// Load the rule xml.
        /// </summary>
        /// <param name="definitionNode"></param>
        /// <param name="persistenceManager"></param>
        /// <param name="errors"></param>

        public static DefinitionItem LoadDefinition(System.Xml.XmlNode definitionNode, PrireNor.PL.PersistenceEngine.IPersistenceManager persistenceManager, AdviseDictionary errors)
        {
            // Get attributes 
            int idRelatedEntity = definitionNode.Attributes["idRelatedEntity"] != null ? Convert.ToInt32(definitionNode.Attributes["idRelatedEntity"].Value) : 0;
            // A missing displayName or description becomes an empty string rather than null.
            String displayName = definitionNode.Attributes["displayName"] != null ? definitionNode.Attributes["displayName"].Value : "";
            String description = definitionNode.Attributes["description"] != null ? definitionNode.Attributes["description"].Value : "";

            // A single Error object is reused for whichever failure happens first, and each path
            // adds it at most once.
            IAdvise error = new Error();

            Entity relatedEntity = null;
            // Check if the definition have a related entity, and fetch the object from the persistence manager
            if (idRelatedEntity > 0)
            {
                // The related entity is only looked up for a positive id, and a missing or zero
                // attribute means the definition has none.
                relatedEntity = persistenceManager.Load<Entity>(idRelatedEntity, false);

                // No related entity found, return false
                if (relatedEntity == null)
                {
                    // On a missing related entity it returns a placeholder DefinitionItem instead
                    // of null. The placeholder has no definition, data type 0, use Set and related
                    // id -1, and the error is recorded in errors.
                    DefinitionItem definition = new DefinitionItem(null, String.Empty, description, 0, EDestinationUse.Set, null, -1);
                    error.Name = String.Format(PrirenorObjectsErrorMessages.AbstractUtil_EntityNotFoundError, idRelatedEntity);
                    errors.Add(error);
                    return definition;
                }
            }

            //Validate if exists an attribute on the node
            int idDefinition = ValidateAttributeId(definitionNode, errors);

            // Databind the definition
            Definition defBiz = persistenceManager.Load<Definition>(idDefinition, false);

            // No definition found, return false
            if (defBiz == null)
            {
                // A definition that is not found gets the same placeholder as above. Callers
                // therefore always receive an item and must look in errors to tell a failed load.
                DefinitionItem definition = new DefinitionItem(null, String.Empty, description, 0, EDestinationUse.Set, null, -1);
                error.Name = String.Format(PrirenorObjectsErrorMessages.AbstractUtil_DefinitionNotFoundError, idDefinition);
                errors.Add(error);
                return definition;
            }

            //Validate if exists an attribute on the node
            int dataType = ValidateAttributeDataType(definitionNode, errors);
            int use = ValidateAttributeUse(definitionNode, errors);

            DefinitionItem def = new DefinitionItem(defBiz, displayName, description, (EDataType)dataType, (EDestinationUse)use, relatedEntity, idRelatedEntity);

            return def;
        }

        /// <summary>
        /// Loads the function.
        /// </summary>
        /// <param name="functionNode">The function node.</param>
        /// <param name="persistenceManager">The persistence manager.</param>
        /// <param name="errors">The errors.</param>
        /// <returns></returns>
        public static FunctionItem LoadFunction(System.Xml.XmlNode functionNode, PrireNor.PL.PersistenceEngine.IPersistenceManager persistenceManager, AdviseDictionary errors)
        {
            // A missing id becomes 0, and the function lookup then runs with that id.
            int idFunction = functionNode.Attributes["id"] != null ? Convert.ToInt32(functionNode.Attributes["id"].Value) : 0;

            // Get the function
            FunctionItem function = FunctionManagerItem.getInstance(persistenceManager).getFunction(idFunction);
            IAdvise error = new Error();

            // Ids not held by the function manager are looked up as library functions built from
            // this same node. Null is returned, with an error, only if both lookups fail.
            if (function == null)
            {
                //if the function is not in the list means that is a library rule
                function = FunctionManagerItem.GetLibraryFunction(idFunction, functionNode, persistenceManager);
                if (function == null)
                {
                    error.Name = String.Format(PrirenorObjectsErrorMessages.AbstractUtil_LibraryRuleNotExist, idFunction);
                    errors.Add(error);
                    return null;
                }
            }

            List<ArgumentItem> argumentItems = new List<ArgumentItem>();
            // The loop runs over the function's declared arguments, not the XML children. Extra
            // child nodes are ignored, and missing ones get an empty argument with the declared
            // data type and related entity.
            for (int i = 0; i < function.Arguments.Count; i++)
            {
                ArgumentItem argument;
                // Arguments are matched to child nodes by position only, so the XML children must
                // come in the declared argument order.
                if (i < functionNode.ChildNodes.Count)
                {
                    // Get the argument node
                    System.Xml.XmlNode argumentNode = functionNode.ChildNodes[i];

                    // Create argument
                    argument = LoadArgument(argumentNode, persistenceManager, errors);
                }
                else
                {
                    //The function definition has more arguments than the xml
                    argument = new ArgumentItem();
                    argument.DataType = function.Arguments[i].DataType;
                    argument.RelatedEntity = function.Arguments[i].RelatedEntity;
                }
                //Setting display Name of each argument.
                argument.DisplayName = function.Arguments[i].DisplayName;
                argumentItems.Add(argument);
            }

            //load arguments.
            function.Arguments = argumentItems;

            return function;

        }

        /// <summary>
        /// Loads the argument.
        /// </summary>
        /// <param name="argumentNode">The argument node.</param>
        /// <param name="persistenceManager">The persistence manager.</param>
        /// <param name="_errors">The _errors.</param>
        /// <returns></returns>
        public static ArgumentItem LoadArgument(System.Xml.XmlNode argumentNode, PrireNor.PL.PersistenceEngine.IPersistenceManager persistenceManager, AdviseDictionary _errors)
        {
            // The kind of argument is decided by its first child node only, and an argument node
            // with no children throws here.
            ArgumentItem argument = new ArgumentItem();

            // Get the definition of the argument
            System.Xml.XmlNode childNode = argumentNode.ChildNodes[0];
            IAdvise error = new Error();

            // Determinate the type of the argument.
            if (childNode.Name.Equals("definition"))
            {
                //Loading a definition
                argument.Definition = LoadDefinition(childNode, persistenceManager, _errors);
            }
            else if (childNode.Name.Equals("function"))
            {
                //Loading a funciton 
                argument.Function = LoadFunction(childNode, persistenceManager, _errors);
            }
            else
            {
                // The constant branch covers every child that is not a definition or function, and
                // reads its data type, value and optional related entity from attributes.
                int idRelatedEntity = childNode.Attributes["idRelatedEntity"] != null ? Convert.ToInt32(childNode.Attributes["idRelatedEntity"].Value) : 0;
                Entity relatedEntity = null;

                //Check if exists the attribute dataType
                argument.DataType = (EDataType)ValidateAttributeDataType(childNode, _errors);

                //valor constante                        
                SimpleTypeValue value = new SimpleTypeValue();
                // Surrounding quotes are stripped before HTML decoding, so encoded quote
                // characters inside the text are kept. For example, 'a&amp;b' becomes a&b.
                value.Value = HttpUtility.HtmlDecode(unquoteString(ValidateAttributeValue(childNode, _errors)));

                //If the argument have a related entity, load it.
                if (idRelatedEntity > 0)
                {
                    // A related entity that is not found records an error, but the argument is
                    // still returned with a null RelatedEntity and the id kept in
                    // IdRelatedEntityValue.
                    relatedEntity = persistenceManager.Load<Entity>(idRelatedEntity, false);

                    // No related found in uml model
                    if (relatedEntity == null)
                    {
                        
                        error.Name = String.Format(PrirenorObjectsErrorMessages.AbstractUtil_EntityNotFoundError, idRelatedEntity);
                        _errors.Add(error);
                    }
                }

                argument.RelatedEntity = relatedEntity;
                argument.IdRelatedEntityValue = idRelatedEntity;
                argument.Value = value;

                //Seting visible value for the argument
                string visibleValue = String.Empty;
                if (childNode.Attributes["visibleValue"] != null)
                {
                    visibleValue = HttpUtility.HtmlDecode(childNode.Attributes["visibleValue"].Value);
                }
                else
                {
                    // With no visibleValue attribute, the shown text falls back to the decoded
                    // constant value.
                    visibleValue = (string)argument.Value.Value;
                }

                argument.VisibleValue = visibleValue;

            }

            return argument;

        }

        /// <summary>
        /// Loads the operator.
        /// </summary>
        /// <param name="operatorNode">The operator node.</param>
        /// <returns></returns>
        public static OperatorItem LoadOperator(System.Xml.XmlNode operatorNode)
        {
            // An id of 0, including a missing id attribute, marks a tabular operator looked up by
            // its name attribute. A name attribute is then required, or this throws.
            int idOperator = operatorNode.Attributes["id"] != null ? Convert.ToInt32(operatorNode.Attributes["id"].Value) : 0;

            if (idOperator == 0)
            { //Tabular operator
                string operatorName = operatorNode.Attributes["name"].Value;

                // Create the operator
                return OperatorManager.getInstance().getOperatorByName(operatorName);
            }
            else
            { // Normal Operator
                // Create the operator
                return OperatorManager.getInstance().getOperator(idOperator);
            }
        }

        /// <summary>
        /// Methods to UnQuote the string.
        /// </summary>
        /// <param name="text">Text to Unquote</param>
        /// <returns></returns>
        public static string unquoteString(string text)
        {
            string newText = text;

            // An empty string is returned as is. The quote check looks only at the first character
            // and assumes the last is the matching quote, so "'abc'" becomes "abc".
            if (text.Length > 0)
            {
                if (text.Substring(0, 1).Equals("\'") || text.Substring(0, 1).Equals("\""))
                {
                    // A text made of a single quote character gives a negative length here and
                    // throws.
                    newText = text.Substring(1, text.Length - 2);
                }
            }

            return newText;
        }

        /// <summary>
        /// Converts a string in order to assign a DateTime in the specified format.
        /// </summary>
        /// <param name="sValue">string with date</param>
        /// <param name="sFormat">string output format</param>
        /// <returns></returns>
        public static string convertDateTimeValue(string sValue, string sFormat)
        {
            // Returns an empty string if the value cannot be parsed by either attempt.
            string valor = "";
            try
            {
                // Parse in order to know which value to set
                DateTime _date = Convert.ToDateTime(sValue, System.Threading.Thread.CurrentThread.CurrentUICulture);
                valor = _date.ToString(sFormat, System.Threading.Thread.CurrentThread.CurrentUICulture);
            }
            catch
            {
                try
                {
                    valor = Convert.ToDateTime(sValue).ToString(sFormat);
                }
                catch
                {
                }
            }
            return valor;
        }

        /// <summary>
        /// Converts a string in order to assign a DateTime in the specified format.
        /// </summary>
        /// <param name="sValue">string with date</param>
        /// <returns></returns>
        public static DateTime deserializeDateTimeValue(string sValue)
        {
            return deserializeDateTimeValue(sValue, System.Threading.Thread.CurrentThread.CurrentUICulture);
        }

        /// <summary>
        /// deserialize a datetime
        /// </summary>
        /// <param name="sValue"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public static DateTime deserializeDateTimeValue(string sValue, CultureInfo culture)
        {
            // Text containing '#' is treated as the culture-independent stored form and must match
            // DATETIME_FORMAT exactly. Any other text is read as a display date.
            if (sValue.Contains("#"))
            {
                return DateTime.ParseExact(sValue, DATETIME_FORMAT, culture);
            }
            else
            {
                DateTime dt;
                // The current culture is tried before the given culture, so a date both can read,
                // such as 03/04, takes the current-culture meaning.
                bool result = DateTime.TryParse(sValue, out dt);
                if(!result) return Convert.ToDateTime(sValue, culture);
                return dt;
            }
        }

        /// <summary>
        /// Deserialize a decimal value into a string
        /// </summary>
        /// <param name="sValue"></param>
        /// <returns></returns>
        public static string DeserializeDecimalValue(string sValue)
        {
            // Null or empty gives zero written with the UI decimal separator, for example "0,0" in
            // a culture that uses a comma.
            if (sValue == null || sValue.Length == 0)
            {
                return "0" + System.Threading.Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator + "0";
            }

            string valor = sValue;

            // Only text holding both tags is rebuilt. For example, "int:12,dec:5" becomes "12.5"
            // in a culture using '.', and any other text is returned unchanged.
            if (sValue.Contains(INT_TAG) && sValue.Contains(DEC_TAG))
            {
                int decIndex = sValue.IndexOf(DEC_TAG);
                // The integer part is assumed to start right after a leading "int:" tag.
                valor = sValue.Substring(INT_TAG.Length, decIndex - INT_TAG.Length);
                valor += System.Threading.Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator;
                valor += sValue.Substring(decIndex + DEC_TAG.Length);
            }

            return valor;
        }

        /// <summary>
        /// Converts a DateTime value in order to assign it into a string in 
        /// serialized format.
        /// </summary>
        /// <param name="sValue">string with date</param>
        /// <returns>string serialized</returns>
        public static string serializeDateTimeValue(string sValue)
        {
            try
            {
                // The text is parsed with the UI culture first and with the current culture on
                // failure. If both fail, the exception from the second parse is thrown to the
                // caller.
                return serializeDateTimeValue(Convert.ToDateTime(sValue, System.Threading.Thread.CurrentThread.CurrentUICulture));
            }
            catch
            {
                return serializeDateTimeValue(Convert.ToDateTime(sValue));
            }

        }

        /// <summary>
        /// Convert a Datetime value in a serialized string
        /// </summary>
        /// <param name="dtValue"></param>
        /// <returns></returns>
        public static string serializeDateTimeValue(DateTime dtValue)
        {

            // Formatting uses the current culture, but this pattern holds only digits and literal
            // '#' characters.
            return dtValue.ToString(DATETIME_FORMAT);
        }

        /// <summary>
        /// Serialize a decimal value in a format that contain the culture information
        /// </summary>
        /// <param name="sValue"></param>
        /// <returns></returns>
        public static string serializeDecimalValue(string sValue)
        {

            if (sValue == null || sValue.Length == 0)
            {
                // Null or empty input gives the serialized form of zero, "int:0,dec:0".
                return INT_TAG + 0 + DEC_TAG + 0;
            }

            // Despite the names, these are the comma and the dot. Both are replaced by the UI
            // decimal separator, so "1,5" and "1.5" both parse as one and a half. Text with
            // thousands separators will not survive this.
            string _NegativeSign = ",";
            string _NegativeSignChange = ".";

            // Text already in tagged form is returned unchanged, so serializing twice gives the
            // same result.
            if (!sValue.Contains(INT_TAG) || !sValue.Contains(DEC_TAG))
            {
                sValue = sValue.Replace(_NegativeSign, System.Threading.Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator);
                sValue = sValue.Replace(_NegativeSignChange, System.Threading.Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator);

                // The value passes through a double, so digits beyond about 15 significant places
                // are lost.
                Double dbl = Convert.ToDouble(sValue, System.Threading.Thread.CurrentThread.CurrentUICulture);

                //if the number is negative, the integer part comes with a negative sign.
                bool neg = dbl < 0;

                // The integer and fraction parts are split from the absolute value so that the
                // fraction is always positive. The sign is put back on the integer part
                // afterwards.
                double dblInt = Math.Floor(Math.Abs(dbl));

                double dblDec = Math.Abs(dbl) - Math.Floor(Math.Abs(dbl));

                //round the decimal part to a max of 15 decimal places.
                int _NumberDecimalDigits = sValue.Length - sValue.IndexOf(System.Threading.Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator);

                int length = _NumberDecimalDigits > 15 ? 15 : _NumberDecimalDigits;

                dblDec = Math.Round(dblDec, length);

                //if the number is negative, make the integer part negative for string anotation.
                if (neg)
                {
                    dblInt = dblInt * -1;
                }

                // A negative value above -1 keeps its sign as "-0".
                string sInt = neg && dblInt == 0 ? "-0" : dblInt.ToString();

                if (dblDec == 0)
                {
                    // Whole numbers are written with a fraction of 0, e.g. "int:7,dec:0".
                    return INT_TAG + sInt + ",dec:0";
                }
                else
                {
                    // Substring(2) drops the leading "0." of the fraction, e.g. 0.25 gives
                    // "int:3,dec:25" for 3.25. The fraction is written without exponent form.
                    return INT_TAG + sInt + DEC_TAG + dblDec.ToString("0.###############", CultureInfo.InvariantCulture).Substring(2);
                }
            }
            else
            {
                return sValue;
            }

        }

        /// <summary>
        /// Validates the attribute data type.
        /// </summary>
        /// <param name="definitionNode">The childNode.</param>
        /// <param name="errors">The errors.</param>
        /// <returns></returns>
        private static int ValidateAttributeDataType(System.Xml.XmlNode definitionNode, AdviseDictionary errors)
        {
            // A missing attribute returns 0 and adds an error rather than throwing. A value that
            // is not a number still throws in Convert.ToInt32.
            int dataType = 0;
            IAdvise error = new Error();

            if (definitionNode.Attributes["dataType"] != null)
            {
                dataType = Convert.ToInt32(definitionNode.Attributes["dataType"].Value);
            }
            else
            {
                error.Name = PrirenorObjectsErrorMessages.AbstractUtil_LoadDefinitionXmlErrorDataTypeAttributeNotFound;
                errors.Add(error);
            }

            return dataType;
        }
        /// <summary>
        /// Validates the attribute use.
        /// </summary>
        /// <param name="definitionNode">The childNode.</param>
        /// <param name="errors">The errors.</param>
        /// <returns></returns>
        private static int ValidateAttributeUse(System.Xml.XmlNode definitionNode, AdviseDictionary errors)
        {
            // A missing use attribute returns 0 and records an error.
            int use = 0;
            IAdvise error = new Error();

            if (definitionNode.Attributes["use"] != null)
            {
                use = Convert.ToInt32(definitionNode.Attributes["use"].Value);
            }
            else
            {
                error.Name = PrirenorObjectsErrorMessages.AbstractUtil_LoadDefinitionXmlErrorUseAttributeNotFound;
                errors.Add(error);
            }

            return use;
        }
        /// <summary>
        /// Validates the attribute id.
        /// </summary>
        /// <param name="definitionNode">The childNode.</param>
        /// <param name="errors">The _errors.</param>
        /// <returns></returns>
        private static int ValidateAttributeId(System.Xml.XmlNode definitionNode, AdviseDictionary errors)
        {
            // A missing id returns 0 and records an error, and the caller still goes on to load a
            // definition with that id.
            int idDefinition = 0;
            IAdvise error = new Error();

            if (definitionNode.Attributes["id"] != null)
            {
                idDefinition = Convert.ToInt32(definitionNode.Attributes["id"].Value);
            }
            else
            {
                error.Name = PrirenorObjectsErrorMessages.AbstractUtil_LoadDefinitionXmlErrorIdAttributeNotFound;
                errors.Add(error);
            }

            return idDefinition;
        }
        /// <summary>
        /// Validates the attribute value.
        /// </summary>
        /// <param name="childNode">The childNode.</param>
        /// <param name="errors">The _errors.</param>
        /// <returns></returns>
        private static string ValidateAttributeValue(System.Xml.XmlNode childNode, AdviseDictionary errors)
        {
            // A missing value attribute returns an empty string and records an error.
            string value = string.Empty;
            IAdvise error = new Error();

            if (childNode.Attributes["value"] != null)
            {
                value = childNode.Attributes["value"].Value;
            }
            else
            {
                error.Name = PrirenorObjectsErrorMessages.AbstractUtil_LoadDefinitionXmlErrorValueAttributeNotFound;
                errors.Add(error);
            }

            return value;
        }
    }
}
