/*
 * Shared base for named tags. Derived constructors must fill _tagName and _properties, since the
 * protected constructor leaves both null, and each subclass supplies its own text form and
 * equality.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.MD.BusinessLogic.DocumentTemplates
{
    public abstract class NamedTag : ITag
    {
        public IValueFormater FormatForValues { get; set; }

        protected string _tagName;
        protected Dictionary<string, string> _properties;

        public string TagName
        {
            get { return _tagName; }
            set { _tagName = value; }
        }

        protected NamedTag()
        { }

        #region ITag Members

        public Dictionary<string, string> Properties
        {
            get { return _properties; }
            set { _properties = value; }
        }

        #region ITagMembers

        public int CompareTo(object obj)
        {
            return this.CompareTo(obj as ITag);
        }

        /// <summary>
        /// Ordering uses culture-sensitive string.CompareTo. NamedTag targets compare by TagName,
        /// and any other ITag compares by the first entry of its text form.
        /// </summary>
        public int CompareTo(ITag obj)
        {
            NamedTag target = obj as NamedTag;
            if (target == null)
                return _tagName.CompareTo(obj.ToTextForm()[0]);
            else
                return _tagName.CompareTo(target.TagName);
        }

        #endregion

        public abstract string[] ToTextForm();

        public abstract bool Equals(ITag other);
        #endregion
    }
}
