using System;
using System.Drawing;

namespace PrireNor.PM.BusinessEntities.Common
{
    //ENTITY CLASS
    // This Class is a container for default bpmn element size.
    [Serializable]
    public class DefaultBpmnElementSize
    {
        #region Properties

        /// <summary>
        /// Identifies which element kind this default size applies to.
        /// </summary>
        public ElementSizeType ID { get; set; }

        public SizeF ElementDefaultSize { get; set; }

        #endregion
    }//End class
}
