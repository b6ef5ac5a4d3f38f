/*
 * Models a binary condition made of two arguments joined by an operator. It exposes those
 * arguments for inspection, merges their vocabulary and renders the condition as text. A new
 * instance starts with empty argument and operator objects, so getStringValue and
 * getVocabularyData can run before anything is assigned. The condition type is fixed as Normal.
 */
namespace Prirenor.BusinessEntities.Rules.Policies
{
    using System;
    using System.Collections.Generic;

    using Prirenor.BusinessEntities.Rules.Policies.Interfaces;

    /// <summary>
    /// Represents a normal condition, in the form of: (first argument operator second argument)
    /// </summary>
    [Serializable()]
    public class NormalConditionVO : IConditionVO
    {
        protected OperatorVO oOperator;
        protected ArgumentVO argument1;
        protected ArgumentVO argument2;

        /// <summary>
        /// Property Argument1
        /// </summary>
        public ArgumentVO Argument1
        {
            get
            {
                return this.argument1;
            }
            set
            {
                this.argument1 = value;
            }
        }
        /// <summary>
        /// Property Argument2
        /// </summary>
        public ArgumentVO Argument2
        {
            get
            {
                return this.argument2;
            }
            set
            {
                this.argument2 = value;
            }
        }
        /// <summary>
        /// Property Operator
        /// </summary>
        public OperatorVO Operator
        {
            get
            {
                return this.oOperator;
            }
            set
            {
                this.oOperator = value;
            }
        }

        /// <summary>
        /// Returns the type of the condition
        /// </summary>
        public EConditionType ConditionType
        {
            get
            {
                return EConditionType.Normal;
            }
        }
        //-------------------------------------------------//

        /// <summary>
        /// Default constructor
        /// </summary>
        public NormalConditionVO()
        {
            // Arguments and operator start as empty objects rather than null. This keeps the
            // string and vocabulary methods safe until the setters replace them with null.
            this.argument1 = new ArgumentVO();
            this.oOperator = new OperatorVO();
            this.argument2 = new ArgumentVO();
        }


        /// <summary>
        /// Returns a list with all the arguments used in the business condition
        /// </summary>
        /// <returns></returns>
        public List<ArgumentVO> getArguments()
        {
            // Returns a new list on each call, always holding argument1 first and argument2
            // second. Changing the list does not change the condition, but changing the ArgumentVO
            // objects inside it does.
            return new List<ArgumentVO>() { this.argument1, this.argument2 };
        }

        public IReadOnlyDictionary<string, IVocabularyData> getVocabularyData()
        {
            var dictionary = new Dictionary<string, IVocabularyData>();

            foreach (ArgumentVO arg in this.getArguments())
            {
                foreach (var vd in arg.getVocabularyData())
                {
                    IVocabularyData tmpVD = vd.Value;
                    // Because argument1 is visited first, its entry wins when both arguments
                    // report the same vocabulary key.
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
            // The operator part is its display name. For example, arguments "Age" and "18" with
            // the "is greater than" operator give "Age is greater than 18".
            return this.argument1.getStringValue() + " " + this.oOperator.getStringValue() + " " + this.argument2.getStringValue();
        }
    }
}
