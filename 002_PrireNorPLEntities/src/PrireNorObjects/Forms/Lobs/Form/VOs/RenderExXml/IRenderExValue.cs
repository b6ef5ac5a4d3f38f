using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs.RenderExXml
{
    /// <summary>
    /// Object to manage the necessary data on value of RenderEx
    /// </summary>
    public interface IRenderExValue
    {
        /// <summary>
        /// Type tells how the string in Value is to be read; both are read-only here.
        /// </summary>
        ERenderExValueType Type { get; }
        string Value { get; }
        
    } // End of IRenderExValue
  
} // End of namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs.RenderExXml
