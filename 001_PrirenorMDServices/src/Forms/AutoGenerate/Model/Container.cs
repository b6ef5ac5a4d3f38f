/*
 * A form element that holds a list of child elements; every constructor starts the list empty so
 * callers can add to it at once.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.MD.Services.Forms.AutoGenerate.Model
{
    internal class Container : Element
    {
        public List<Element> elements { get; set; }

        public Container(string type, string xpath, Guid guidEntity, Guid relatedEntity)
            : base(type, xpath, guidEntity, relatedEntity)
        {
            Initialize();
        }

        public Container(string type) : base(type)
        {
            Initialize();
        }

        private void Initialize()
        {
            elements = new List<Element>();
        }
    }
}
