/*
 * Models a two-operand condition made of a left ArgumentVO, an OperatorVO and a right ArgumentVO.
 * The vocabulary of both arguments is merged into one table. The condition is rendered as the left
 * text, the operator's display name and the right text, joined by spaces.
 */
using System;
using System.Collections;

using PrireNor.BusinessEntities.Rules.Policies.Interfaces;

namespace PrireNor.BusinessEntities.Rules.Policies 
{
    
    [Serializable]
    public class NormalConditionVO : IConditionVO
    {
        protected OperatorVO oOperator;
        protected ArgumentVO argument1;
        protected ArgumentVO argument2;
        //------------------------------------------

        #region Public Properties
        public ArgumentVO Argument1
        {
            get{ return argument1; }
            set{ argument1 = value; }
        }
        public ArgumentVO Argument2
        {
            get{ return argument2; }
            set{ argument2 = value; }
        }
        public OperatorVO Operator
        {
            get{ return oOperator; }
            set{ oOperator = value; }
        }
        /// <summary>
        /// The value is always Normal, whatever operator is assigned.
        /// </summary>
        public EConditionType ConditionType
        {
            get{ return EConditionType.Normal; }
        }
        #endregion
        
        #region Constructors
        /// <summary>
        /// All three parts start as new empty objects, so the methods below can call into them
        /// without null checks unless a setter later assigns null.
        /// </summary>
        public NormalConditionVO()
        { 
            argument1 = new ArgumentVO();
            oOperator = new OperatorVO();
            argument2 = new ArgumentVO();
        }
        #endregion
        
        //------------------------------------------                                                

        #region Public Methods
        public ArrayList getArguments()
        {
            ArrayList ret = new ArrayList();
            // Left comes before right, so in getVocabularyData the left argument's entry wins when
            // both supply the same key.
            ret.Add(argument1);
            ret.Add(argument2);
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
            // Arguments that render as X and 5, with an operator whose display name is "is equal
            // to", give "X is equal to 5".
            return argument1.getStringValue() + " " + oOperator.getStringValue()+ " " + argument2.getStringValue();
        }
        #endregion
    }
}
