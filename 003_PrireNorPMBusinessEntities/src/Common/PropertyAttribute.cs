/*
 * Marks properties with metadata that is read back through its getters: read-only and simple
 * flags, a category, a size and an application type. The bool-only constructors chain to fuller
 * overloads, which fill isSimple with true, category with an empty string and size with zero; any
 * field a constructor skips keeps its type default.
 */
using System;

namespace PrireNor.PM.BusinessEntities.Common
{
    [AttributeUsage(AttributeTargets.Property)]   // allowed usage
    public class PropertyAttribute : Attribute
    {
        private bool readOnly;
        private bool isSimple;
        private string category;
        private int size;
        private ApplicationType applicationType;

        /// <summary>
        /// Has no setter, so only a constructor argument can make this true.
        /// </summary>
        public bool ReadOnly
        {
            get { return readOnly; }
        }

        public bool IsSimple
        {
            get { return isSimple; }
        }

        public string Category
        {
            get { return category; }
            set { category = value; }
        }

        public int Size
        {
            get { return size; }
            set { size = value; }
        }
        public ApplicationType ApplicationType
        {
            get { return applicationType; }
            set { applicationType = value; }
        }

        public PropertyAttribute()
        {
        }

        /// <summary>
        /// readOnly and isSimple stay false here.
        /// </summary>
        public PropertyAttribute(string category)
        {
            this.category = category;
        }

        /// <summary>
        /// Gives IsSimple true and, through the chained overload, an empty Category rather than
        /// null.
        /// </summary>
        public PropertyAttribute(bool readOnly) : this(readOnly, true)
        {
        }

        public PropertyAttribute(bool readOnly, string category)
            : this(readOnly, true, category, 0)
        {
        }

        public PropertyAttribute(bool readOnly, bool isSimple) : this(readOnly, isSimple, string.Empty, 0)
        {
        }

        /// <summary>
        /// Size stays zero and ApplicationType keeps its default.
        /// </summary>
        public PropertyAttribute(bool readOnly, bool isSimple, string category)
        {
            this.readOnly = readOnly;
            this.isSimple = isSimple;
            this.category = category;
        }

        public PropertyAttribute(bool readOnly, bool isSimple, string category, int order)
        {
            this.readOnly = readOnly;
            this.isSimple = isSimple;
            this.category = category;
            // The order argument is stored as Size; there is no separate order field.
            size = order;
        }
        public PropertyAttribute(bool readOnly, bool isSimple, string category, int order, ApplicationType applicationType)
        {
            this.readOnly = readOnly;
            this.isSimple = isSimple;
            this.category = category;
            size = order;
            this.applicationType = applicationType;
        }
    }
}
