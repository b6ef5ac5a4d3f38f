/*
 * Wraps a workflow class Guid so that Favorite can serialize it as a nested guidWorkflowClass
 * element.
 */
using System;
using System.Xml.Serialization;

namespace Prirenor.BusinessEntities.Favorites
{
    public class Workflow
    {

        private Guid _guidWorkflowClass;
        [XmlElement("guidWorkflowClass")]
        public Guid GuidWorkflowClass
        {
            get { return _guidWorkflowClass; }
            set { _guidWorkflowClass = value; }
        }

    }
}
