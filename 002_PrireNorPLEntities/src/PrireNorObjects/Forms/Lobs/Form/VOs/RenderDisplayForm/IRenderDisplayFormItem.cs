using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs.RenderDisplayForm
{
    /// <summary>
    /// Object to manage the necessary data on Display Section Item
    /// </summary>
    public interface IRenderDisplayFormItem
    {        
        /// <summary>
        /// Read-only here, so holders of this interface can reach the form but cannot replace it
        /// through it.
        /// </summary>
        global::PrireNor.PL.Entities.PrireNorObjects.Forms.Form Form { get; }
       
    } // End of IRenderDisplayFormItem

} // End of namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs.RenderDisplayForm
