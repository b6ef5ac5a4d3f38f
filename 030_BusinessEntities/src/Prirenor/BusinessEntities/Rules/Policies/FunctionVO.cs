/*
 * Describes one callable function used in business policies: its Guid, its name, its return data
 * type and an ordered list of ArgumentVO parameters. The full constructor derives three values
 * from its inputs: whether the function returns void, the parameter count and, when none is given,
 * a display name from the resources. getVocabularyData collects the vocabulary of all arguments
 * into one map keyed by vocabulary key. getStringValue renders the function as text. Clone builds
 * a copy whose argument list and nested argument functions are new objects.
 */
namespace Prirenor.BusinessEntities.Rules.Policies
{
    using System;
    using System.Collections.Generic;
    using Prirenor.BusinessEntities;
    using Prirenor.BusinessEntities.Rules.Policies;
    using Prirenor.DA.Defs;
    using Prirenor.UtilCommon;

    /// <summary>
    /// Value object that contains information about a function
    /// </summary>
    [Serializable()]
    public class FunctionVO : ICloneable
    {
        /// <summary>
        /// Backs both Id and Guid, so a value set through Id is also what Guid returns.
        /// </summary>
        private Guid guid;
        private string name;
        /// <summary>
        /// Captured from the argument list at construction; the Arguments setter does not change
        /// it.
        /// </summary>
        private int numberOfParameters;
        private List<ArgumentVO> arguments;
        private EDataType dataType;

        private string displayName;
        /// <summary>
        /// Derived in the full constructor only; the default constructor sets it to false even
        /// though its data type is EDataType.None.
        /// </summary>
        private bool returnsVoid;
        private bool isLibraryRule;
        //-------------------------------------------------//

        /// <summary>
        /// Default constructor
        /// </summary>
        public FunctionVO()
        {
            // Every default instance gets a fresh Guid, an empty name and display name, and an
            // empty, non-null argument list.
            this.guid = Guid.NewGuid();
            this.name = "";
            this.dataType = EDataType.None;
            this.returnsVoid = false;
            this.arguments = new List<ArgumentVO>();
            this.numberOfParameters = 0;
            this.displayName = "";
            this.isLibraryRule = false;
        }

        /// <summary>
        /// Constructor that initialzes the instance
        /// </summary>
        /// <param name="id">Function ID</param>
        /// <param name="name">Function name</param>
        /// <param name="displayName">Display name</param>
        /// <param name="dataType">Function return data type</param>
        /// <param name="arguments">Arguments used in the function signature</param>
        public FunctionVO(Guid id, string name, string displayName, EDataType dataType, List<ArgumentVO> arguments, bool isLibraryRule)
        {
            this.guid = id;
            this.name = name;
            this.dataType = dataType;
            // A function whose return type is EDataType.None is treated as returning nothing.
            this.returnsVoid = (dataType == EDataType.None);
            this.arguments = arguments;
            // arguments must not be null here, because Count is read.
            this.numberOfParameters = arguments.Count;
            // displayName must not be null, because Length is read. When it is empty, a resource
            // keyed "BusinessPolicyFunction_" plus the name is looked up, with the name as the
            // second argument. For a function named "Max", the key is
            // "BusinessPolicyFunction_Max".
            this.displayName = (displayName.Length == 0) ? CResources.GetResourceString("BusinessPolicyFunction_" + name, name) : displayName;
            this.isLibraryRule = isLibraryRule;
        }
        //-------------------------------------------------//

        /// <summary>
        /// Property ID
        /// </summary>
        public Guid Id
        {
            get
            {
                return this.guid;
            }
            set
            {
                this.guid = value;
            }
        }

        /// <summary>
        /// Property GUID
        /// </summary>
        public Guid Guid
        {
            get { return this.guid; }
        }

        /// <summary>
        /// Property Name
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
        }
        /// <summary>
        /// Property NumberOfParameters
        /// </summary>
        public int NumberOfParameters
        {
            get
            {
                return this.numberOfParameters;
            }
        }
        /// <summary>
        /// Property Arguments
        /// </summary>
        public List<ArgumentVO> Arguments
        {
            get
            {
                return this.arguments;
            }
            set
            {
                this.arguments = value;
            }
        }

        /// <summary>
        /// Property DataType
        /// </summary>
        public EDataType DataType
        {
            get
            {
                return this.dataType;
            }
        }

        /// <summary>
        /// Property DisplayName
        /// </summary>
        public string DisplayName
        {
            get
            {
                return this.displayName;
            }
        }

        /// <summary>
        /// Property ReturnsVoid
        /// </summary>
        public bool ReturnsVoid
        {
            get
            {
                return this.returnsVoid;
            }
        }

        /// <summary>
        /// Property IsLibraryRule
        /// </summary>
        public bool IsLibraryRule
        {
            get
            {
                return this.isLibraryRule;
            }
        }

        /// <summary>
        /// Returns the Used Vocabulary is the value object.
        /// </summary>
        /// <returns></returns>
        public IReadOnlyDictionary<string, IVocabularyData> getVocabularyData()
        {
            // Merges the vocabulary of every argument in list order. When two arguments share a
            // key, the entry from the earlier argument is kept and later ones are skipped.
            var dictionary = new Dictionary<string, IVocabularyData>();

            foreach (ArgumentVO arg in this.arguments)
            {
                foreach (var vd in arg.getVocabularyData())
                {
                    IVocabularyData tmpVD = vd.Value;
                    if (!dictionary.ContainsKey(tmpVD.Key))
                    {
                        dictionary.Add(tmpVD.Key, tmpVD);
                    }
                }
            }

            return dictionary.ToReadOnlyDictionary();
        }
        public string getStringValue()
        {
            // Builds "displayName( " and then appends each argument's text followed by ", ".
            string tmpResult = this.displayName + "( ";

            foreach (ArgumentVO arg in this.arguments)
            {
                tmpResult = tmpResult + arg.getStringValue() + ", ";
            }

            // The trim removes the trailing ", " when there are arguments, or only the space after
            // "(" when there are none. For example, "Max( a, b, " becomes "Max( a, b" and then
            // "Max( a, b)", while "Now( " becomes "Now(" and then "Now()".
            tmpResult = tmpResult.Substring(0, tmpResult.Length - (this.arguments.Count > 0 ? 2 : 1));

            tmpResult += ")";

            return tmpResult;
        }

        public object Clone()
        {
            // The clone keeps the same Guid as the original. Its parameter count comes from the
            // original list, because that list is passed in before it is replaced just below.
            FunctionVO function = new FunctionVO(this.guid, this.name, this.displayName, this.dataType, this.arguments, this.isLibraryRule);
            function.Arguments = new List<ArgumentVO>();
            foreach (ArgumentVO arg in this.arguments)
            {
                // Each argument is rebuilt from its display name, value, data type and visible
                // value. Its XPath expression, related entity id and definition are then copied
                // onto the new object.
                ArgumentVO newArg = new ArgumentVO(arg.DisplayName, arg.Value, arg.DataType, arg.VisibleValue);
                newArg.XPathExpression = arg.XPathExpression;
                newArg.IdRelatedEntity = arg.IdRelatedEntity;
                newArg.Definition = arg.Definition;
                // A nested function is cloned recursively, so the copy shares no FunctionVO with
                // the original at any depth.
                if (arg.Function != null)
                    newArg.Function = (FunctionVO)(arg.Function).Clone();

                function.Arguments.Add(newArg);
            }

            return function;
        }
    }
}
