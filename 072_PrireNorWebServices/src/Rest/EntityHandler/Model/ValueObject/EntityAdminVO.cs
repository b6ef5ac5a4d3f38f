#region Header

// <summary>Value Object Entity Admin</summary>

#endregion

#region Using

using System;

#endregion

namespace PrireNor.Web.Services.Rest.EntityHandler.Model.ValueObject
{
    /// <summary>
    /// [Serializable] lets the object go through .NET runtime serialization. It holds an entity's
    /// administration data: id, name, localized name, form ids for adding, editing and display, and
    /// four permission flags.
    /// </summary>
    [Serializable]
    public class EntityAdminVO
    {
        #region Properties

        /// <summary>
        /// IdEnt has no initializer, so it is 0 until set, unlike the integer form ids below.
        /// </summary>
        private int _idEnt;
        public int IdEnt
        {
            get { return _idEnt; }
            set { _idEnt = value; }
        }

        /// <summary>
        /// IdFormAdd, IdFormEdit and IdFormDisplay start at -1 rather than 0 when not assigned. The
        /// Guid form ids IdAddForm, IdEditForm and IdDisplayForm have no initializer.
        /// </summary>
        private int _idFormAdd = -1;
        public int IdFormAdd
        {
            get { return _idFormAdd; }
            set { _idFormAdd = value; }
        }
        
        private int _idFormEdit = -1;
        public int IdFormEdit
        {
            get { return _idFormEdit; }
            set { _idFormEdit = value; }
        }

        private int _idFormDisplay = -1;
        public int IdFormDisplay
        {
            get { return _idFormDisplay; }
            set { _idFormDisplay = value; }
        }
        
        /// <summary>
        /// Gets or sets the id add guid form
        /// </summary>
        public Guid IdAddForm { get; set; }

        /// <summary>
        /// Gets or sets the id edit guid form
        /// </summary>
        public Guid IdEditForm { get; set; }

        /// <summary>
        /// Gets or sets the id display guid form
        /// </summary>
        public Guid IdDisplayForm { get; set; }

        private string _entName;
        public string EntName
        {
            get { return _entName; }
            set { _entName = value; }
        }

        /// <summary>
        /// Get or sets the localized entity name
        /// </summary>
        private string _localizedEntName;
        public string LocalizedEntName
        {
            get { return _localizedEntName; }
            set { _localizedEntName = value; }
        }

        /// <summary>
        /// The four Allow flags default to false, so a newly created object grants no delete, edit,
        /// add or view-data rights until they are set.
        /// </summary>
        private bool _allowDelete;
        public bool AllowDelete
        {
            get { return _allowDelete; }
            set { _allowDelete = value; }
        }

        private bool _allowEdit;
        public bool AllowEdit
        {
            get { return _allowEdit; }
            set { _allowEdit = value; }
        }

        private bool _allowAdd;
        public bool AllowAdd
        {
            get { return _allowAdd; }
            set { _allowAdd = value; }
        }

        private bool _allowViewData;
        public bool AllowViewData
        {
            get { return _allowViewData; }
            set { _allowViewData = value; }
        }

        #endregion
    }
}
