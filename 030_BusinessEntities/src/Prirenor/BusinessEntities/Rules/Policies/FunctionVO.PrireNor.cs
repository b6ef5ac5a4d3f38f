/*
 * Holds one function used inside a business policy expression: its id, name, display text, return
 * data type and an ArrayList of ArgumentVO arguments. getVocabularyData merges the vocabulary
 * entries of every argument. getStringValue builds readable call text from the display name and
 * each argument's own text. Clone builds a copy whose argument list and nested functions are new
 * objects. An argument can itself carry a FunctionVO, so cloning recurses through nested calls.
 */
using System;
using System.Collections;

using PrireNor.BusinessEntities.Rules.Policies.Interfaces;
using Vision.Defs;
using Prirenor.UtilCommon;

namespace PrireNor.BusinessEntities.Rules.Policies 
{
    
    [Serializable]
    public class FunctionVO : System.ICloneable
    {
        private int id;
        private string name;
        /// <summary>
        /// Set once in the constructor from the list's Count and not recomputed when Arguments is
        /// replaced through its setter.
        /// </summary>
        private int numberOfParameters;
        private ArrayList arguments;
        private EDataType dataType;
        private string displayName;
        private bool returnsVoid;
        private bool isLibraryRule;
        //------------------------------------------

        public FunctionVO()
        {
            // The parameterless form gives an unnamed VarChar function with no arguments, so it
            // does not count as void.
            id = 0;
            name = "";
            dataType = EDataType.VarChar;
            returnsVoid = false;
            arguments = new ArrayList();
            numberOfParameters = 0;
            displayName = "";
            isLibraryRule = false;
        }

        public FunctionVO(int id, string name, string displayName, EDataType dataType, ArrayList arguments, bool isLibraryRule)
        {
            this.id = id;
            this.name = name;
            this.dataType = dataType;
            // A function is void only when its data type is EDataType.None.
            this.returnsVoid = (dataType == EDataType.None);
            this.arguments = arguments;
            // arguments must not be null here because its Count is read.
            this.numberOfParameters = arguments.Count;
            // An empty display name is replaced by a resource looked up under
            // "BusinessPolicyFunction_" plus the name, with the name itself passed as the second
            // value; for name "Now" the key is BusinessPolicyFunction_Now. displayName must not be
            // null because its Length is read.
            this.displayName = displayName.Length == 0 ? CResources.GetResourceString("BusinessPolicyFunction_" + name, name) : displayName;
            this.isLibraryRule = isLibraryRule;
        }
        //------------------------------------------
        
        #region Properties
        public int Id
        {
            get{ return id; }
        }

        public string Name
        {
            get{ return name; }
        }

        public int NumberOfParameters
        {
            get{ return numberOfParameters; }
        }

        public ArrayList Arguments
        {
            get{ return arguments; }
            // Replacing the list leaves NumberOfParameters at the count taken when the object was
            // built.
            set{ arguments = value; }
        }

        public EDataType DataType
        {
            get{ return dataType; }
        }

        /// <summary>
        /// Display attribute
        /// </summary>
        public string DisplayName
        {
            get{ return displayName; }
        }

        /// <summary>
        /// Returns true if the function is unknown or the expected return type is void
        /// </summary>
        public bool ReturnsVoid
        {
            get{ return returnsVoid; }
        }

        /// <summary>
        /// Returns true if the function is a library rule
        /// </summary>
        public bool IsLibraryRule
        {
            get { return isLibraryRule; }
        }
        #endregion
        //------------------------------------------
        
        #region Public Methods
        public Hashtable getVocabularyData()
        {
            Hashtable voc = new Hashtable();
            foreach (ArgumentVO argument in arguments)
            {
                Hashtable argumentVoc = argument.getVocabularyData();
                foreach (DictionaryEntry de in argumentVoc)
                {
                    VocabularyData data = (VocabularyData)de.Value;
                    // Entries are keyed by VocabularyData.Key, so when two arguments supply the
                    // same key the first argument's entry is kept.
                    if (!voc.Contains(data.Key))
                        voc.Add(data.Key, data);
                }
            }
            return voc;
        }

        public string getStringValue()
        {
            // The opening "( " adds two characters. With no arguments, only the space is stripped,
            // so a function named "Now" renders as "Now()".
            string exp = displayName + "( ";
            foreach (ArgumentVO p in arguments)
            {
                exp += p.getStringValue() + ", ";
            }
            // With two arguments rendering as a and b, exp is "Max( a, b, ", and dropping two
            // characters leaves "Max( a, b", which is then closed to "Max( a, b)".
            exp = exp.Substring(0, exp.Length - (arguments.Count > 0 ? 2 : 1));
            exp += ")";
            return exp;
        }
        #endregion
    
        //------------------------------------------        

        #region Clone
        public object Clone()
        {
            // The constructor briefly shares the source list, which also sets NumberOfParameters
            // from its count; the next line swaps in a fresh list so the copy's arguments are
            // separate objects.
            FunctionVO function = new FunctionVO(id, name, displayName, dataType, arguments, isLibraryRule);
            function.Arguments = new ArrayList();
            foreach (ArgumentVO argument in arguments)
            {
                // Each argument is rebuilt from its display name, value, data type and visible
                // value, then XPathExpression, IdRelatedEntity and Definition are assigned onto
                // the copy.
                ArgumentVO argClone = new ArgumentVO(argument.DisplayName, argument.Value, argument.DataType, argument.VisibleValue);
                argClone.XPathExpression = argument.XPathExpression;
                argClone.IdRelatedEntity = argument.IdRelatedEntity;
                argClone.Definition = argument.Definition;
                if (argument.Function != null)
                {
                    // Nested functions are cloned recursively, so a call tree of any depth is
                    // copied down to its leaves.
                    argClone.Function = (FunctionVO)argument.Function.Clone();
                }
                
                function.Arguments.Add(argClone);
            }
            return function;
        }
        #endregion
    }
}
