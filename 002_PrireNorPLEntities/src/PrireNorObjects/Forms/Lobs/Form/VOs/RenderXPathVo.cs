using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.VOs;
using PrireNor.PL.Entities.Commons.XPaths.XPathSimple.VOs;
using PrireNor.PL.Entities.Commons.XPaths.XPathSimpleWithScopes.VOs;
using PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.ManagerVOs;
using PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs.RenderXPathItem;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.Entities.PrireNorObjects.Entities;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs
{
    /// <summary>
    /// value object for RenderLoadForm
    /// </summary>
    public class RenderXPathVo : IValueObject
    {
        #region Members

        //Render item
        private IRenderXPathItem _renderXPathItem;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public RenderXPathVo(SimpleXpathWrapper simpleXPath)
        {
            // Each constructor picks the item kind from the wrapper type, so callers choose
            // simple, scoped or complex handling by overload.
            this._renderXPathItem = new RenderXPathSimpleItem(simpleXPath);
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public RenderXPathVo(XPathSimpleWithScopesWrapper simpleXPath)
        {
            this._renderXPathItem = new RenderXPathSimpleWithScopesItem(simpleXPath);
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public RenderXPathVo(XPathComplexWrapper xPath)
        {
            // The complex item class is internal, so outside code gets this kind only through this
            // constructor.
            this._renderXPathItem = new RenderXPathComplexItem(xPath);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Render item
        /// </summary>
        public IRenderXPathItem RenderXPathItem
        {
            get { return this._renderXPathItem; }
            // Setting null here makes GetCurrentContext throw.
            set { this._renderXPathItem = value; }
        }
        #endregion

        #region Members

        /// <summary>
        /// Gets the current context
        /// </summary>
        /// <returns>The current context</returns>
        public Entity GetCurrentContext()
        {
            // The filter manager calls this to find the context entity; a null result lets it fall
            // back to fact, attribute or scope item.
            return this._renderXPathItem.GetCurrentContext();
        }
        #endregion
    }

    /// <summary>
    /// Value object wrapper for RenderType
    /// </summary>
    public class RenderXPathVoWrapper : ValueObjectWrapper<Render, RenderXPathVo, RenderXPathManagerVo, string>
    {
        /// <summary>
        /// Default constructor with values
        /// </summary>
        /// <param name="bussinessEntity">Queue entity</param>
        /// <param name="formatSerialize">Xpath serialized</param>
        /// <param name="persistenceManager">persistente manager</param>
        public RenderXPathVoWrapper(Render bussinessEntity, string formatSerialize, IPersistenceManager persistenceManager)
            : base(bussinessEntity, formatSerialize, persistenceManager)
        {
        }

        /// <summary>
        /// Default constructor with values
        /// </summary>
        /// <param name="bussinessEntity">Queue entity</param>
        /// <param name="valueObject">Queue value object</param>
        /// <param name="persistenceManager">persistente manager</param>
        public RenderXPathVoWrapper(Render bussinessEntity, RenderXPathVo valueObject, IPersistenceManager persistenceManager)
            : base(bussinessEntity, valueObject, persistenceManager)
        {
        }
    }
}
