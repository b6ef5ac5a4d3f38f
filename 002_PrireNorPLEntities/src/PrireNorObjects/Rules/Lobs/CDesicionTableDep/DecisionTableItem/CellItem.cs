/*
 * Node of a decision table's condition tree, holding an argument, an operator and the cells that
 * follow it.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem
{
    [Serializable]
    public class CellItem
    {
        private ArgumentItem _argument;
        private OperatorItem _operator;
        private List<CellItem> _nextCells;

        /// <summary>
        /// The nextCells list is stored by reference, not copied, so the caller's later changes to
        /// it show through NextCells. A null list stays null.
        /// </summary>
        public CellItem(ArgumentItem argument, OperatorItem operatorValue, List<CellItem> nextCells)
        {
            _argument = argument;
            _nextCells = nextCells;
            _operator = operatorValue;
        }

        public ArgumentItem Argument
        {
            get { return _argument; }
        }

        public List<CellItem> NextCells
        {
            get { return _nextCells; }
        }

        public OperatorItem Operator
        {
            get { return _operator; }
        }
    }
}
