using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace PrireNor.PM.BusinessEntities.Visio
{
    /// <summary>
    /// The XML root is "mapping", and each stencil is a repeated "stencil" element beneath it.
    /// </summary>
    [Serializable()]
    [XmlRoot("mapping")]
    public class MappingTemplate
    {
        /// <summary>
        /// List of shapes to be translated
        /// </summary>
        private List<StencilTemplate> _stencils;

        /// <summary>
        /// Gets stencils.
        /// </summary>
        [XmlElement("stencil")]
        public List<StencilTemplate> Stencils
        {
            // There is no setter. On read, the serializer adds items to the list that this getter
            // creates.
            get
            {
                if (_stencils == null)
                {
                    _stencils = new List<StencilTemplate>();
                }

                return _stencils;
            }
        }

        /// <summary>
        /// Gets stencil by its specific name
        /// </summary>
        /// <param name="name">Stencil name</param>
        /// <returns>Stencil object</returns>
        public StencilTemplate GetStencilTemplate (string name)
        {
            // When no stencil matches, the method returns null. A null name matches only a stencil
            // whose Name is also null.
            StencilTemplate stencil = null;

            foreach (StencilTemplate st in this.Stencils)
            {
                // The match is ordinal and case-sensitive, and the first match wins when names
                // repeat.
                if (st.Name == name)
                {
                    stencil = st;
                    break;
                }
            }

            return stencil;
        }
    }
}
