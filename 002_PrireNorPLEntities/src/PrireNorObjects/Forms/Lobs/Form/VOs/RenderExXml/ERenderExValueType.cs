using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs.RenderExXml
{
    /// <summary>
    /// Type for value vo
    /// </summary>
    public enum ERenderExValueType
    {
        Boolean = 1,
        DateTime = 2,
        Number = 3,
        Text = 4,
        /// <summary>
        /// Rule is 10, not 5, so the values are not contiguous and cannot be checked as a 1..n
        /// range.
        /// </summary>
        Rule = 10
    }
} // End namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs.RenderExXml
