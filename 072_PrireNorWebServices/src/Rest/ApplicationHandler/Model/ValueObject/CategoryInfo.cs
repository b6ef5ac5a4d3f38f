namespace PrireNor.Web.Services.Rest.ApplicationHandler.Model.ValueObject
{
    #region Namespaces

    using System;
    using System.Collections.Generic;

    #endregion 

    /// <summary>
    /// Value Object that represents information of a category of the 
    /// Workflow Studio tree or the workgroup
    /// </summary>
    public class CategoryInfo
    {
         #region Internal Member

        /// <summary>
        /// Backing fields; the list of children and the offline form name stay null unless they are
        /// set by the caller.
        /// </summary>
        private int _idCategory;
        private String _displayName;
        private bool _isWfClass;
        private String _description;
        private List<CategoryInfo> _categoryInfo;
        private int _renderVersion;
        private bool _hasOfflineForm;
        private string _offlineForm;
        
        #endregion 

        #region Properties

        /// <summary>
        /// Id of the category
        /// </summary>
        public int IdCategory
        {
            get { return _idCategory; }
            set { _idCategory = value; }
        }

        /// <summary>
        /// Texto a mostrar de la categoria
        /// </summary>
        public String DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        /// <summary>
        /// Whether the category is a process
        /// </summary>
        public bool IsWfClass
        {
            get { return _isWfClass; }
            set { _isWfClass = value; }
        }

        /// <summary>
        /// Optional description of the category
        /// </summary>
        public String Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// List of all the categories values inside this one
        /// </summary>
        public List<CategoryInfo> CategoryInfoList
        {
            // This can be null. GetProcessesTree never fills it, so the client asks for the next
            // level with another call.
            get { return _categoryInfo; }
            set { _categoryInfo = value; }
        }
        
        /// <summary>
        /// Version render
        /// </summary>            
        public int RenderVersion
        {
            // Set only for workflow classes, from the process definition; it stays 0 for
            // categories and ad hoc processes.
            get { return _renderVersion; }
            set { _renderVersion = value; }
        }

        /// <summary>
        /// Offline form
        /// </summary>            
        public bool HasOfflineForm
        {
            // True only when the process engine reports an offline form for a workflow class;
            // false for every other item.
            get { return _hasOfflineForm; }
            set { _hasOfflineForm = value; }
        }
        
        /// <summary>
        /// Offline form
        /// </summary>            
        public string OfflineForm
        {
            // Nothing in these files sets this, so it stays null unless code elsewhere assigns it.
            get { return _offlineForm; }
            set { _offlineForm = value; }
        }

        /// <summary>
        /// Id of the workflow
        /// </summary>
        private int idWorkflow;
        /// <summary>
        /// Copied from the category record for every item, not only for processes.
        /// </summary>
        public int IdWorkflow
        {
            get { return idWorkflow; }
            set { idWorkflow = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="CategoryInfo"/> class.
        /// </summary>
        /// <param name="idCategory">Id of the category</param>
        /// <param name="displayName">Info to display</param>
        /// <param name="isWfClass">Whether the category is a process or not</param>
        /// <param name="description">Optional description of the category</param>
        public CategoryInfo(int idCategory, String displayName, bool isWfClass, String description)
        {
            IdCategory = idCategory;
            DisplayName = displayName;
            IsWfClass = isWfClass;
            Description = description;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CategoryInfo"/> class.
        /// </summary>
        /// <param name="idCategory">Id of the category</param>
        /// <param name="displayName">Info to display</param>
        /// <param name="isWfClass">whether the category is a process</param>
        /// <param name="description">Optional description of the category</param>
        /// <param name="categoryInfo">list of all the categories values inside this one</param>
        public CategoryInfo(int idCategory, String displayName, bool isWfClass, String description, List<CategoryInfo> categoryInfo)
            : this(idCategory, displayName, isWfClass, description)
        {
            CategoryInfoList = categoryInfo;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CategoryInfo"/> class.
        /// </summary>
        /// <param name="idCategory">Id of the category</param>
        /// <param name="displayName">Info to display</param>
        /// <param name="isWfClass">Whether the category is a process or not</param>
        /// <param name="description">Optional description of the category</param>
        public CategoryInfo(int idCategory, String displayName, bool isWfClass, String description, bool HasOfflineForm, int IdWorkflow)
        {
            IdCategory = idCategory;
            DisplayName = displayName;
            IsWfClass = isWfClass;
            Description = description;
            this.HasOfflineForm = HasOfflineForm;
            this.IdWorkflow = IdWorkflow;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="CategoryInfo"/> class.
        /// </summary>
        public CategoryInfo()
        {
            
        }

        #endregion
    }
}
