/*
 * Holds a loaded decision table as its width, height, column list and cell list, fixed at
 * construction and exposed read-only. The wrapper ties the DecisionTable entity, this value
 * object, CDesicionTableDepManagerVO and the byte-array storage form into one ValueObjectWrapper.
 */
using System;
using System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.ManagerVO;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.VOs
{  
    public class CDesicionTableDepVO :
        IValueObject
    {
        #region Fields
        /// <summary>
        /// The lists are kept by reference, so callers changing the returned lists change this
        /// object too.
        /// </summary>
        private List<ColumnItem> _columns;
        private List<CellItem> _cells;
        private Int32 _width;
        private Int32 _height;
        #endregion

        #region Properties
        public List<ColumnItem> Columns
        {
            get { return _columns; }
        }

        public List<CellItem> Cells
        {
            get { return _cells; }
        }

        public Int32 Width
        {
            get { return _width; }
        }

        public Int32 Height
        {
            get { return _height; }
        }
        #endregion
      
        #region Constructors
        /// <summary>
        /// Leaves both lists null and both sizes 0, so users must not assume Columns or Cells are
        /// set.
        /// </summary>
        public CDesicionTableDepVO()
        {
        }

        /// <summary>
        /// Width and height come from the XML attributes and default to 0 there; they are not
        /// checked against the list sizes.
        /// </summary>
        public CDesicionTableDepVO(Int32 width, Int32 height, List<ColumnItem> columns, List<CellItem> cells)
        {
            _columns = columns;
            _cells = cells;
            _width = width;
            _height = height;
        }
        #endregion
    }

    /// <summary>
    /// One constructor starts from the stored bytes, the other from an already built value object;
    /// both just pass through to the base wrapper.
    /// </summary>
    public class CDesicionTableDepVOWrapper : ValueObjectWrapper<DecisionTable, CDesicionTableDepVO, CDesicionTableDepManagerVO, byte[]>
    {
        public CDesicionTableDepVOWrapper(DecisionTable decisionTable, byte[] serializeFormat, IPersistenceManager persistenceManager)
            : base(decisionTable, serializeFormat, persistenceManager)
        {
        }

        public CDesicionTableDepVOWrapper(DecisionTable decisionTable, CDesicionTableDepVO cDesicionTableDepVO, IPersistenceManager persistenceManager)
            : base(decisionTable, cDesicionTableDepVO, persistenceManager)
        {
        }
    }
}
