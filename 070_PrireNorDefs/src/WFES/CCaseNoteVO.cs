/*
 * Carries one read-only case-note definition. The constructor copies all thirteen arguments into
 * private fields, and each public property only returns one of them, since none has a setter.
 * There is no parameterless constructor, so serializers that require one, such as XmlSerializer,
 * cannot create this type.
 */
using System;

namespace PrireNor.Defs.WFES
{
    /// <summary>
    /// Allows field-based runtime serialization, which copies the private fields directly and so
    /// works without setters.
    /// </summary>
    [Serializable]
    public class CCaseNoteVO
    {
        private int id;
        private string name;
        private string displayName;
        private string description;
        private int idApplication;
        private int idWfClass;
        private string xPath;
        private string filter;
        private int idDisplayForm;
        private int idAddForm;
        private int idEditForm;
        /// <summary>
        /// The add and edit rules are nullable, so a note may have neither rule, while the form ids
        /// are plain ints with no null state.
        /// </summary>
        private Guid? idAddRule;
        private Guid? idEditRule;

        public int Id
        {
            get
            {
                return id;
            }
        }
        public string Name
        {
            get
            {
                return name;
            }
        }
        public string DisplayName
        {
            get
            {
                return displayName;
            }
        }
        public string Description
        {
            get
            {
                return description;
            }
        }
        public int IdApplication
        {
            get
            {
                return idApplication;
            }
        }
        public int IdWfClass
        {
            get
            {
                return idWfClass;
            }
        }
        public string XPath
        {
            get
            {
                return xPath;
            }
        }
        public string Filter
        {
            get
            {
                return filter;
            }
        }
        public int IdDisplayForm
        {
            get
            {
                return idDisplayForm;
            }
        }
        public int IdAddForm
        {
            get
            {
                return idAddForm;
            }
        }
        public int IdEditForm
        {
            get
            {
                return idEditForm;
            }
        }
        /// <summary>
        /// Returns null when the note was built without an add rule.
        /// </summary>
        public Guid? IdAddRule
        {
            get
            {
                return idAddRule;
            }
        }
        public Guid? IdEditRule
        {
            get
            {
                return idEditRule;
            }
        }
        /// <summary>
        /// Stores each argument unchanged, with no validation; null strings and null rules are kept
        /// as given, and this constructor is the only place the fields are set.
        /// </summary>
        public CCaseNoteVO(int id, string name, string displayName, string description, int idApplication, int idWfClass, string xPath,
            string filter, int idDisplayForm, int idAddForm, int idEditForm, Guid? idAddRule, Guid? idEditRule)
        {
            this.id = id;
            this.name = name;
            this.displayName = displayName;
            this.description = description;
            this.idApplication = idApplication;
            this.idWfClass = idWfClass;
            this.xPath = xPath;
            this.filter = filter;
            this.idDisplayForm = idDisplayForm;
            this.idAddForm = idAddForm;
            this.idEditForm = idEditForm;
            this.idAddRule = idAddRule;
            this.idEditRule = idEditRule;
        }
    }
}
