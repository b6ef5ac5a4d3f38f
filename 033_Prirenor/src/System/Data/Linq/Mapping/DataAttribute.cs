/*
 * Declares an abstract attribute base that holds a Name and a Storage string, each a plain get and
 * set over its own field; AssociationAttribute inherits from it.
 */
namespace System.Data.Linq.Mapping
{
    using System;

    public abstract class DataAttribute : Attribute
    {
        private string name;
        private string storage;

        protected DataAttribute()
        {
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public string Storage
        {
            get { return this.storage; }
            set { this.storage = value; }
        }
    }
}
