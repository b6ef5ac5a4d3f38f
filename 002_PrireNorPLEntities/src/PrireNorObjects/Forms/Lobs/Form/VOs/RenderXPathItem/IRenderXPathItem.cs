using System;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs.RenderXPathItem
{
    /// <summary>
    /// Object to manage the necessary data on XPath item of Render XML
    /// </summary>
    public interface IRenderXPathItem
    {
        string Value { get; }
        /// <summary>
        /// A method rather than a property, so the returned context may be worked out on each call.
        /// </summary>
        Entity GetCurrentContext();
    } // End of IRenderXPathItem
} // End of namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs.RenderXPathItem
