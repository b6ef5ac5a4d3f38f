using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.VOs;
using PrireNor.PL.Entities.Commons.XPaths.Commons;
using PrireNor.PL.Entities.PrireNorObjects.Entities;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs.RenderXPathItem
{
    /// <summary>
    /// Complex XPath item to render
    /// </summary>
    internal class RenderXPathComplexItem : IRenderXPathItem
    {
        #region Atributes

        /// <summary>
        /// XPath complex
        /// </summary>
        private readonly XPathComplexWrapper _xPathWrapper;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for RenderXPathComplexItem
        /// </summary>
        /// <param name="xPathWrapper">XPath wrapper</param>
        public RenderXPathComplexItem(XPathComplexWrapper xPathWrapper)
        {
            // Serialize and GetCurrentContext both dereference this wrapper, so it must not be
            // null.
            this._xPathWrapper = xPathWrapper;
        }

        #endregion

        #region Property

        /// <summary>
        /// XPath complex
        /// </summary>
        public XPathComplexWrapper XPathWrapper
        {
            get { return this._xPathWrapper; }
        }

        /// <summary>
        /// The value of the xpath item
        /// </summary>
        public string Value
        {
            get
            {
                if (this._xPathWrapper.IsParsedSuccesfully)
                {
                    // Self-assignment forces the wrapper to regenerate Format from the parsed
                    // objects; unparsed text is returned as stored.
                    this._xPathWrapper.ValueObject = this._xPathWrapper.ValueObject;
                }
                return this._xPathWrapper.Format;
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
            // Context resolution is delegated to the shared helper, so complex, simple and scoped
            // items agree on what the current context is.
            return CommonXPathUtil.GetCurrentContext(this._xPathWrapper);
        }

        #endregion
    }
}
