using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.VOs;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.ManagerVOs;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs
{
    /// <summary>
    /// value object for RenderFilter
    /// </summary>
    public class RenderFilterVo : IValueObject
    {
        #region Members

        //Xpath complex
        private XPathFilterWrapper _xpathFilterWrapper;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public RenderFilterVo(XPathFilterWrapper filterWrapper)
        {
            // The wrapper is held by reference, not copied, so changes made through FilterWrapper
            // reach the serialized lob.
            this._xpathFilterWrapper = filterWrapper;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Path object containing all the information about the xpath
        /// </summary>
        public XPathFilterWrapper FilterWrapper
        {
            // Serialize reads this wrapper directly and does not check it for null.
            get { return this._xpathFilterWrapper; }
            // Replacing the wrapper changes what Serialize writes on the next save.
            set { this._xpathFilterWrapper = value; }
        }

        #endregion
    }

    /// <summary>
    /// Value object wrapper for RenderFilter
    /// </summary>
    public class RenderFilterVoWrapper : ValueObjectWrapper<Render, RenderFilterVo, RenderFilterManagerVo, string>
    {
        /// <summary>
        /// Default constructor with values
        /// </summary>
        /// <param name="bussinessEntity">Queue entity</param>
        /// <param name="formatSerialize">Xpath serialized</param>
        /// <param name="persistenceManager">persistente manager</param>
        public RenderFilterVoWrapper(Render bussinessEntity, string formatSerialize, IPersistenceManager persistenceManager)
            : base(bussinessEntity, formatSerialize, persistenceManager)
        {
        }

        /// <summary>
        /// Default constructor with values
        /// </summary>
        /// <param name="bussinessEntity">Queue entity</param>
        /// <param name="valueObject">Queue value object</param>
        /// <param name="persistenceManager">persistente manager</param>
        public RenderFilterVoWrapper(Render bussinessEntity, RenderFilterVo valueObject, IPersistenceManager persistenceManager)
            : base(bussinessEntity, valueObject, persistenceManager)
        {
        }
    }
}
