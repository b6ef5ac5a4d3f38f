/*
 * Models a condition with a single operand and an operator that needs no right-hand value, such as
 * a null or empty test. Vocabulary is gathered from that one argument, and the text is the
 * argument followed by the operator's display name.
 */
using System;
using System.Collections;

using PrireNor.BusinessEntities.Rules.Policies.Interfaces;

namespace PrireNor.BusinessEntities.Rules.Policies 
{
    
    [Serializable]
    public class OneParameterConditionVO : IConditionVO
    {
        protected OperatorVO oOperator;
        protected ArgumentVO argument1;
        //------------------------------------------

        #region Public Properties
        public ArgumentVO Argument1
        {
            get{ return argument1; }
            set{ argument1 = value; }
        }
        public OperatorVO Operator
        {
            get{ return oOperator; }
            set{ oOperator = value; }
        }
        public EConditionType ConditionType
        {
            // The value is always OneParameter, the same kind OperatorManager gives operators 7 to
            // 10.
            get{ return EConditionType.OneParameter; }
        }
        #endregion
        
        #region Constructors
        public OneParameterConditionVO()
        {
            // Both parts start as empty objects, so rendering and vocabulary lookup work before
            // any setter is called.
            argument1 = new ArgumentVO();
            oOperator = new OperatorVO();
        }
        #endregion
        
        //------------------------------------------                                                

        #region Public Methods
        public ArrayList getArguments()
        {
            // The list always holds exactly one element, so the vocabulary loop below runs once.
            ArrayList ret = new ArrayList();
            ret.Add(argument1);
            return ret;
        }

        public Hashtable getVocabularyData()
        {
            Hashtable voc = new Hashtable();
            foreach (ArgumentVO argument in this.getArguments())
            {
                Hashtable argumentVoc = argument.getVocabularyData();
                foreach (DictionaryEntry de in argumentVoc)
                {
                    VocabularyData data = (VocabularyData)de.Value;
                    if (!voc.Contains(data.Key))
                        voc.Add(data.Key, data);
                }
            }
            return voc;
        }

        public string getStringValue()
        {
            // An argument rendering as Status with the "is null" operator gives "Status is null".
            return argument1.getStringValue() + " " + oOperator.getStringValue();
        }
        #endregion
    }
}
