using System;
using System.Runtime.CompilerServices;
using PrireNor.Render.View.Xml;

namespace PrireNor.Render.View
{
    /// <summary>
    /// Process-wide singleton that maps a render type to its control factory.
    /// </summary>
    public class RenderFactory
    {
        #region Fields
        
        private static RenderFactory _instance;
        
        #endregion

        #region Constructors
        
        /// <summary>
        /// Prevents a default instance of the <see cref="RenderFactory"/> class from being created.
        /// </summary>
        private RenderFactory()
        {

        }
        
        /// <summary>
        /// Gets the instance.
        /// </summary>
        public static RenderFactory Instance
        {
            get
            {
                // Created lazily on first access.
                if (_instance == null)
                    _instance = new RenderFactory();
                return _instance;
            }
        }
        
        #endregion
        
        #region Methods

        /// <summary>
        /// Gets the control factory.
        /// </summary>
        /// <param name="renderType">Type of the render.</param>
        /// <returns></returns>
        public ControlFactory GetControlFactory(RenderingType renderType)
        {
            ControlFactory controlFactory;

            switch (renderType)
            {
                // XML is the only type handled. Each call returns the shared XML factory instance
                // rather than a new one.
                case RenderingType.XML: controlFactory = XMLControlFactory.Instance; break;

                // Any other value fails fast, and the message names the rejected type.
                default: throw new ApplicationException("Invalid Render Type:" + renderType);
            }
            return controlFactory;
        }
        #endregion
    }
}
