namespace System.Data.Linq.Mapping
{
    using System;

    /// <summary>
    /// The table attribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple=false, Inherited=false)]
    public sealed class TableAttribute : Attribute
    {
        /// <summary>
        /// Inherited is false, so each mapped class declares its own table name and a subclass does
        /// not reuse its base's.
        /// </summary>
        private string name;

        /// <summary>
        /// Name setting
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }
    }
}
