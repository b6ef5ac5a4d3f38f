/*
 * Serializable request data for property template controls. It carries the control to render, an
 * actions xpath, a file identifier of any type and the property's xpath.
 */
using PrireNor.Authentication;
using PrireNor.EntityManager.Entities;
using PrireNor.Render.JQuery.Model.Controls;
using System;


namespace PrireNor.Render.JQuery.Model.Request
{
    /// <summary>
    /// Common request used for property templates controls
    /// 
    /// </summary>    
    [Serializable]
    public class PropertyTemplateRequestInfo : RequestInfo
    {
        #region Constructors

        public PropertyTemplateRequestInfo(CCredential credential)
            : base(credential)
        {

        }

        #endregion

        #region Properties

        public BasicControl ControlProperty { get; set; }

        public string XpathActions { get; set; }

        /// <summary>
        /// Typed as object because the builder copies the raw fileId context value without
        /// converting it.
        /// </summary>
        public Object FileId { get; set; }

        public string Xpath { get; set; }

        #endregion
    }
}
