using PrireNor.PL.Entities.Commons.XPaths.XPathSimpleWithScopes.VOs;
using PrireNor.PL.Entities.Commons.XPaths.Commons;
using PrireNor.PL.Entities.PrireNorObjects.Entities;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs.RenderXPathItem
{
    /// <summary>
    /// Simple xpath item implementation
    /// </summary>
    public class RenderXPathSimpleWithScopesItem : IRenderXPathItem
    {
        #region Atributes

        /// <summary>
        /// Render xpath simple
        /// </summary>
        private readonly XPathSimpleWithScopesWrapper _simpleXPathWrapper;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for RenderXPathSimpleItem
        /// </summary>
        /// <param name="simpleXPathWrapper">The simple XPathWithScopes wrapper</param>
        public RenderXPathSimpleWithScopesItem(XPathSimpleWithScopesWrapper simpleXPathWrapper)
        {
            // Held by reference and read on every Value or GetCurrentContext call; a null wrapper
            // fails there.
            this._simpleXPathWrapper = simpleXPathWrapper;
        }

        #endregion

        #region Property

        /// <summary>
        /// Xpath simple to render
        /// </summary>
        public XPathSimpleWithScopesWrapper SimpleXPathWrapper
        {
            get { return this._simpleXPathWrapper; }
        }

        /// <summary>
        /// The value of the xpath item
        /// </summary>
        public string Value
        {
            get
            {
                if (this._simpleXPathWrapper.IsParsedSuccesfully)
                {
                    // Self-assignment refreshes Format from the parsed objects; if parsing failed
                    // the stored text is kept.
                    this._simpleXPathWrapper.ValueObject = this._simpleXPathWrapper.ValueObject;
                }
                return this._simpleXPathWrapper.Format;
            }
        }
        #endregion

        #region IRenderXPathItem Members

        /// <summary>
        /// Gets the current context
        /// </summary>
        /// <returns>The current context</returns>
        public Entity GetCurrentContext()
        {
            // Uses the same helper as the other item kinds, so the render's context entity does
            // not depend on which path kind it holds.
            return CommonXPathUtil.GetCurrentContext(this._simpleXPathWrapper);
        }
        #endregion
    }
}
