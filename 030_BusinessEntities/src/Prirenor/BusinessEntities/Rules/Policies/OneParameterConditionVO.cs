namespace Prirenor.BusinessEntities.Rules.Policies
{
    using System;
    using System.Collections.Generic;

    using Prirenor.BusinessEntities.Rules.Policies.Interfaces;

    /// <summary>
    /// Represents a one parameter condition, in the form of: (argument operator)
    /// </summary>
    [Serializable()]
    public class OneParameterConditionVO : IConditionVO
    {
        protected OperatorVO oOperator;
        protected ArgumentVO argument1;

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
                return EConditionType.OneParameter;
            }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public OneParameterConditionVO()
        {
            // The argument and operator start empty rather than null, so the string and vocabulary
            // methods work on a fresh instance.
            this.argument1 = new ArgumentVO();
            this.oOperator = new OperatorVO();
        }

        /// <summary>
        /// Returns a list with all the arguments used in the business condition
        /// </summary>
        /// <returns></returns>
        public List<ArgumentVO> getArguments()
        {
            // A new single-item list is returned on each call, so changes to it do not reach the
            // condition.
            return new List<ArgumentVO>() { this.argument1 };
        }

        /// <summary>
        /// Only Argument1 contributes vocabulary; duplicates of a key keep the first entry.
        /// </summary>
        public IReadOnlyDictionary<string, IVocabularyData> getVocabularyData()
        {
            var dictionary = new Dictionary<string, IVocabularyData>();

            foreach (ArgumentVO arg in this.getArguments())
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
            // The operator comes after its only argument, for example "Amount is null".
            return this.argument1.getStringValue() + " " + this.oOperator.getStringValue();
        }
    }
}
