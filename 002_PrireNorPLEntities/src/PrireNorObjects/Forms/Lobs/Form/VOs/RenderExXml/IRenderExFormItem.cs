using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs.RenderExXml
{
    /// <summary>
    /// Object to manage the necessary data on RenderEx Section Item
    /// </summary>
    public interface IRenderExFormItem
    {
        /// <summary>
        /// Read-only form reference, the same shape as IRenderDisplayFormItem but a separate type.
        /// </summary>
        global::PrireNor.PL.Entities.PrireNorObjects.Forms.Form Form { get; }       
    } // End of IRenderExFormItem

} // End of namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs.RenderExXml
