/*
 * Holds one cell of a decision table: either an ArgumentVO or a FunctionVO as its value, an
 * OperatorVO, and an ArrayList of following cells, so cells can be chained. Each constructor sets
 * the value member it takes and leaves the other null, and the parameterless one leaves every
 * member null for the setters to fill.
 */
using System;
using System.Collections;

namespace PrireNor.BusinessEntities.Rules.Policies
{
    /// <summary>
    /// Allows you to assign Arguments, Columns and Operators for a specified Cell in a DecitionTableVO
    /// </summary>
    [Serializable]
    public class CellVO
    {
        #region Attributes

        private ArgumentVO argument ;
        public ArgumentVO Argument
        {
            get {return argument ;}
            set {argument = value ;}
        }

        private FunctionVO function ;
        public FunctionVO Function
        {
            get {return function ;}
            set {function = value ;}
        }

        private ArrayList nextCells ;
        public ArrayList NextCells
        {
            get {return nextCells ;}
            set {nextCells = value ;}
        }

        private OperatorVO oOperator ;
        public OperatorVO Operator
        {
            get {return oOperator ;}
            set {oOperator = value ;}
        }        

        #endregion

        #region Public members
        
        public CellVO()
        {
            
        }

        public CellVO(ArgumentVO argument,OperatorVO oOperator,ArrayList nextCells)
        {
            this.argument = argument;
            // The list is stored by reference, so later changes made by the caller show through
            // NextCells.
            this.nextCells = nextCells;
            this.oOperator = oOperator;
         }

        public CellVO(FunctionVO function,OperatorVO oOperator,ArrayList nextCells)
        {
            this.function = function;
            this.nextCells = nextCells;
            this.oOperator = oOperator;
        }
        #endregion
    }
}
