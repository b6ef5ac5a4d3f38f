/*
 * Wraps a single FunctionVO as an action-type execution statement. Both the vocabulary lookup and
 * the string form are passed straight through to that function, and the statement type is fixed to
 * Action whatever the function holds.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime;
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;

namespace Prirenor.BusinessEntities.Rules.Policies
{
    [Serializable]
    public class ActionExecutionStatementVO : IExecutionStatementVO
    {
        #region Properties

        public FunctionVO Function { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an empty FunctionVO so the delegating methods below have a target right after
        /// construction; if Function is later set to null, those calls throw a
        /// NullReferenceException.
        /// </summary>
        public ActionExecutionStatementVO()
        {
            Function = new FunctionVO();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Retrieves the vocabulary data for the action function
        /// </summary>
        /// <returns>Vocabulary data</returns>
        public IReadOnlyDictionary<string, IVocabularyData> getVocabularyData()
        {
            // Action function vocabulary data
            return Function.getVocabularyData();
        }
        #endregion

        #region IExecutionStatementVO Members

        public EExecutionStatementType StatementType
        {
            get { return EExecutionStatementType.Action; }
        }

        #endregion

        #region IStatementVO Members

        public string getStringValue()
        {
            return Function.getStringValue();
        }

        #endregion
    }
}
