/*
 * Describes one category node that may also stand for a workflow class: ids, names, offline-form
 * details and a list of child CategoryInfo instances that lets the type nest into a tree. Three
 * constructors fill different subsets of fields, and the parameterless one fills none. Any field a
 * constructor skips keeps its CLR default (0, false or null). The five-argument constructor chains
 * to the four-argument one, while the six-argument constructor repeats those four assignments
 * itself.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject
{
    /// <summary>
    /// Class that represents the category information
    /// </summary>
    public class CategoryInfo
    {
        private int _idCategory;
        private string _displayName;
        private string _name;
        private bool _isWfClass;
        private string _description;
        /// <summary>
        /// Children of this category. It stays null unless it is set through the property or the
        /// five-argument constructor, so recursive walks must check for null.
        /// </summary>
        private List<CategoryInfo> _categoryInfo;
        /// <summary>
        /// No constructor sets RenderVersion, so it stays 0 until it is assigned.
        /// </summary>
        private int _renderVersion;
        private bool _hasOfflineForm;
        /// <summary>
        /// Only the property sets OfflineForm. The constructor that sets HasOfflineForm leaves this
        /// null, so that flag can be true while this is null.
        /// </summary>
        private string _offlineForm;
        private int idWorkflow;
        /// <summary>
        /// Nullable, so a category can exist without a GUID; no constructor sets it.
        /// </summary>
        private Guid? _guidCategory;
        private bool _isAdhocProcess;
        /// <summary>
        /// No constructor sets this flag or the adhoc flag above, so both stay false unless they
        /// are assigned after construction.
        /// </summary>
        private bool forceOffline;

        /// <summary>
        /// Id category property
        /// </summary>
        public int IdCategory
        {
            get
            {
                return _idCategory;
            }
            set
            {
                _idCategory = value;
            }
        }

        public Guid? GuidCategory
        {
            get
            {
                return _guidCategory;
            }
            set
            {
                _guidCategory = value;
            }
        }

        /// <summary>
        /// Display name category property
        /// </summary>
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
            }
        }

        public string Name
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

        /// <summary>
        /// Is wfClass porperty
        /// </summary>
        public bool IsWfClass
        {
            get
            {
                return _isWfClass;
            }
            set
            {
                _isWfClass = value;
            }
        }

        /// <summary>
        /// Description category property
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }

        /// <summary>
        /// Category info list
        /// </summary>
        public List<CategoryInfo> CategoryInfoList
        {
            get
            {
                return _categoryInfo;
            }
            set
            {
                _categoryInfo = value;
            }
        }

        /// <summary>
        /// Render version property
        /// </summary>
        public int RenderVersion
        {
            get
            {
                return _renderVersion;
            }
            set
            {
                _renderVersion = value;
            }
        }

        /// <summary>
        /// Property to know if it has offline form
        /// </summary>
        public bool HasOfflineForm
        {
            get
            {
                return _hasOfflineForm;
            }
            set
            {
                _hasOfflineForm = value;
            }
        }

        /// <summary>
        /// Offline form
        /// </summary>
        public string OfflineForm
        {
            get
            {
                return _offlineForm;
            }
            set
            {
                _offlineForm = value;
            }
        }

        /// <summary>
        /// Id workflow
        /// </summary>
        public int IdWorkflow
        {
            get { return idWorkflow; }
            set { idWorkflow = value; }
        }

        /// <summary>
        /// Property to know if it is an adhoc process
        /// </summary>
        public bool IsAdhocProcess
        {
            get
            {
                return _isAdhocProcess;
            }
            set
            {
                _isAdhocProcess = value;
            }
        }

        /// <summary>
        /// Property to know if offline is forced
        /// </summary>
        public bool ForceOffline
        {
            get
            {
                return forceOffline;
            }
            set
            {
                forceOffline = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CategoryInfo(int idCategory, string displayName, bool isWfClass, string description)
        {
            IdCategory = idCategory;
            DisplayName = displayName;
            IsWfClass = isWfClass;
            Description = description;
        }

        public CategoryInfo(int idCategory, string displayName, bool isWfClass, string description, List<CategoryInfo> categoryInfo)
            : this(idCategory, displayName, isWfClass, description)
        {
            // Stores the caller's list reference as given, so later changes to that list show up
            // here.
            CategoryInfoList = categoryInfo;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CategoryInfo(int idCategory,
                            string displayName,
                            bool isWfClass,
                            string description,
                            bool HasOfflineForm,
                            int IdWorkflow)
        {
            // Repeats the four-argument constructor's assignments instead of chaining to it, so a
            // change to one must be made in both.
            IdCategory = idCategory;
            DisplayName = displayName;
            IsWfClass = isWfClass;
            Description = description;
            // The parameters share names with properties, so this. is needed to reach the
            // property. Without it, each parameter would be assigned to itself and the properties
            // would keep their defaults.
            this.HasOfflineForm = HasOfflineForm;
            this.IdWorkflow = IdWorkflow;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CategoryInfo()
        { }
    }
}
