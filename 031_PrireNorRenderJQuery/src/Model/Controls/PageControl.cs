using System;
using PrireNor.Render.JQuery.Metadata;
using Prirenor.BusinessEntities.Forms;

namespace PrireNor.Render.JQuery.Model.Controls
{
    /// <summary>
    /// Class that represents a basic control 
    /// </summary>
    [Serializable]
    public class PageControl : ContainerControl, ICloneable
    {
        /// <summary>
        /// Page Control constructor
        /// </summary>
        /// <param name="idForm">Form id</param>
        /// <param name="xmlDefinition">xml definition</param>
        public PageControl(String idForm, ControlDefinition xmlDefinition)
            : base(idForm, RenderType.WEBPAGE, xmlDefinition)
        { }

        #region ICloneable Members

        public override object Clone()
        {
            // The clone is a PageControl because MemberwiseClone keeps the runtime type.
            return base.Clone() as PageControl;
        }
        #endregion ICloneable Members
    }
}
