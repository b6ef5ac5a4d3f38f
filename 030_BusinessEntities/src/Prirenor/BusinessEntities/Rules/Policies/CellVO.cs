/*
 * Models one cell of a decision table as a value (an argument or a function), an operator, and a
 * list of following cells, so cells chain into a tree through NextCells.
 */
using System.Collections.Generic;

namespace Prirenor.BusinessEntities.Rules.Policies
{
    /// <summary>
    ///   Summary description for CellVO.
    /// </summary>
    [System.Serializable]
    public class CellVO
    {
        public CellVO() { }

        /// <summary>
        /// Stores the given list itself rather than a copy, so the caller and the cell share it;
        /// the function field stays null.
        /// </summary>
        public CellVO(ArgumentVO argument, OperatorVO oOperator, List<CellVO> nextCells)
        {
            this.argument = argument;
            this.nextCells = nextCells;
            this.oOperator = oOperator;
        }

        /// <summary>
        /// Counterpart that takes a function; the argument field stays null.
        /// </summary>
        public CellVO(FunctionVO function, OperatorVO oOperator, List<CellVO> nextCells)
        {
            this.function = function;
            this.nextCells = nextCells;
            this.oOperator = oOperator;
        }

        #region fields

        private ArgumentVO argument;
        private FunctionVO function;
        private OperatorVO oOperator;
        private List<CellVO> nextCells;

        #endregion

        #region attributes

        public ArgumentVO Argument
        {
            get { return argument; }
            set { argument = value; }
        }

        public FunctionVO Function
        {
            get { return function; }
            set { function = value; }
        }

        public List<CellVO> NextCells
        {
            get { return nextCells; }
            set { nextCells = value; }
        }

        public OperatorVO Operator
        {
            get { return oOperator; }
            set { oOperator = value; }
        }
        #endregion
    }
}
