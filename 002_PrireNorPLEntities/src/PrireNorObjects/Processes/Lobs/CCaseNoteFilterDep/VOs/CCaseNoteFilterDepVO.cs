using System;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Commons.XPaths.Commons;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.VOs;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CCaseNoteFilterDep.ManagerVO;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CCaseNoteFilterDep.VOs
{
    /// <summary>
    /// Holds one filter wrapper; a null wrapper stands for an empty, stored-as-empty-string value.
    /// </summary>
    [Serializable]
    public class CCaseNoteFilterDepVO : IValueObject
    {
        XPathFilterWrapper _filterWrapper;

        /// <summary>
        /// Return true if the internal entity is null
        /// </summary>
        public bool IsEmptyValue
        {
            // Serialize relies on this to write an empty string without touching Filter.
            get { return (_filterWrapper == null); }
        }

        public XPathFilterWrapper Filter
        {
            get
            {
                return _filterWrapper;
            }
            set
            {
                _filterWrapper = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="filterWrapper">Complex xpath wrapper</param>
        public CCaseNoteFilterDepVO(XPathFilterWrapper filterWrapper)
        {
            _filterWrapper = filterWrapper;
        }

        /// <summary>
        /// Constructor for an empty value without filter
        /// </summary>
        public CCaseNoteFilterDepVO()
        {
            _filterWrapper = null;
        }
    }
}
