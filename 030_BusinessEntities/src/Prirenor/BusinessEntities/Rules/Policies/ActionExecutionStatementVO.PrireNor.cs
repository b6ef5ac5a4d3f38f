/*
 * Wraps one FunctionVO as an execution statement of type Action. The constructor creates an empty
 * FunctionVO, and both getVocabularyData and getStringValue pass straight through to that
 * function, so assigning a new one through Function changes what both methods return.
 */
using PrireNor.BusinessEntities.Rules.Policies.Interfaces;
using System;
using System.Collections;

namespace PrireNor.BusinessEntities.Rules.Policies
{
    [Serializable]
    public class ActionExecutionStatementVO : IExecutionStatementVO
    {
         #region Attributes

        /// <summary>
        /// Function invocation
        /// </summary>
        private FunctionVO _function ;
        public FunctionVO Function 
        {
            get
            { return _function; }
            set
            { _function = value; }
        }
        #endregion

        #region Public members

        /// <summary>
        /// Creates new instance
        /// </summary>
        public ActionExecutionStatementVO() : base ()
        {
            // Creating the function here keeps getVocabularyData and getStringValue from
            // dereferencing null on a fresh instance, unless the setter later assigns null.
            _function = new FunctionVO();
        }

        #endregion

        #region IExecutionStatementVO Members

        public Hashtable getVocabularyData()
        {
            return _function.getVocabularyData();
        }

        #endregion

        #region ExecutionStatementVO Members

        public EExecutionStatementType StatementType
        {
            get { return EExecutionStatementType.Action; }
        }

        #endregion

        #region AbstractArgumentVO Members

        public string getStringValue()
        {
            return _function.getStringValue();
        }

        #endregion
    }
}
