/*
 * Extends a custom property value with a display name and copies it through the CopyFrom and Clone
 * pair, where Clone fills a new instance through CopyFrom.
 */
using System;

namespace PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties
{
    [Serializable]
    public class AttachmentPropertyValue : CustomPropertyValue
    {
        protected string displayName;

        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        public AttachmentPropertyValue()
        {
        }

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);

            // This is a direct cast, not an as-cast. A source of any other type makes it throw
            // InvalidCastException after base.CopyFrom has already run.
            AttachmentPropertyValue customProperty = (AttachmentPropertyValue)obj;
            if (customProperty != null)
            {
                this.displayName = customProperty.displayName;
            }
        }

        public override object Clone()
        {
            AttachmentPropertyValue newObject = new AttachmentPropertyValue();
            newObject.CopyFrom(this);
            return newObject;
        }
    }
}
