/*
 * Plain data holders for language resources. LanguageVO, ModuleVO and SubModuleVO form a tree of
 * dictionaries: a language's modules, each module's submodules, and each submodule's resources.
 * PrirenorObjectLanguageVO separately maps the property names of one object to LanguagePropertyVO
 * entries. No constructor creates any dictionary, so every collection property reads as null until
 * a caller assigns one.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.Defs.ValueObjects
{
    /// <summary>
    /// Pairs an object's Guid with its LanguagePropertyVO entries, keyed by property name.
    /// </summary>
    public class PrirenorObjectLanguageVO
    {
        private Guid _guid;

        public Guid Guid
        {
            get
            {
                return _guid;
            }
            set
            {
                _guid = value;
            }
        }

        private Dictionary<String, LanguagePropertyVO> _properties;

        public Dictionary<String, LanguagePropertyVO> Properties
        {
            get
            {
                return _properties;
            }
            set
            {
                _properties = value;
            }
        }
    }

    /// <summary>
    /// Holds one property's Uri, a Default string and a Resources dictionary of string values; each
    /// property only reads or writes its backing field.
    /// </summary>
    public class LanguagePropertyVO
    {
        private String _name;
        private String _uri;

        public String Uri
        {
            get
            {
                return _uri;
            }
            set
            {
                _uri = value;
            }
        }

        private String _default;

        public String Default
        {
            get
            {
                return _default;
            }
            set
            {
                _default = value;
            }
        }

        /// <summary>
        /// Null until assigned; callers must set a dictionary before adding entries.
        /// </summary>
        private Dictionary<String, String> _resources;

        public Dictionary<String, String> Resources
        {
            get
            {
                return _resources;
            }
            set
            {
                _resources = value;
            }
        }

        /// <summary>
        /// Name of the property, not used
        /// </summary>
        public String Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
    }

    /// <summary>
    /// Root of the resource tree: Language holds the language as a string, and Modules maps each
    /// module key to its ModuleVO.
    /// </summary>
    public class LanguageVO
    {
        private Dictionary<String, ModuleVO> _modules;
        private String _language;

        public String Language
        {
            get
            {
                return _language;
            }
            set
            {
                _language = value;
            }
        }

        public Dictionary<String, ModuleVO> Modules
        {
            get
            {
                return _modules;
            }
            set
            {
                _modules = value;
            }
        }
    }

    /// <summary>
    /// Middle level of the tree; Submodules maps each submodule key to its SubModuleVO and starts
    /// as null.
    /// </summary>
    public class ModuleVO
    {
        private Dictionary<String, SubModuleVO> _submodules;
        private String _name;

        public Dictionary<String, SubModuleVO> Submodules
        {
            get
            {
                return _submodules;
            }
            set
            {
                _submodules = value;
            }
        }

        /// <summary>
        /// Name of the module, not used. Only the key is needed to compose the resource key
        /// </summary>
        public String Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
    }

    /// <summary>
    /// Leaf level of the tree; Resources values are typed as object, so any kind of value can be
    /// stored and readers must cast it themselves.
    /// </summary>
    public class SubModuleVO
    {
        private Dictionary<String, object> _resources;
        private String _name;

        /// <summary>
        /// Name of the submodule, not used. 
        /// Only the key is needed to compose the resource key
        /// </summary>
        public String Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public Dictionary<String, object> Resources
        {
            get
            {
                return _resources;
            }
            set
            {
                _resources = value;
            }
        }
    }
}
