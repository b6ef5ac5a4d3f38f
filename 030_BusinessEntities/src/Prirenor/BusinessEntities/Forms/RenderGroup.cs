/*
 * Maps one row of the RENDERGROUP table through LINQ to SQL column attributes, each property
 * backed by a private field. The Name setter is the only one that validates anything: it rejects
 * strings longer than 50 characters before storing them. Order and IdParentGroup are nullable
 * columns, so a group may have neither set. LocalizationResources carries localized text rows for
 * the group.
 */
using System;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Globalization;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Forms
{
    [Table(Name = "RENDERGROUP")]
    public class RenderGroup
    {
        #region Properties

        private int _id;
        /// <summary>
        /// The database assigns this key on insert, and it is read back into the object afterwards.
        /// </summary>
        [Column(Name = "idRenderGroup", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _name;
        [Column(Name = "rdrGrpName", CanBeNull = false)]
        public string Name
        {
            get { return _name; }
            set 
            { 
                // Only the length is tested. Null passes and is stored even though the column is
                // marked CanBeNull = false. For example, a 51-character name throws, while a
                // 50-character name is stored.
                if (value != null && value.Length > 50)
                {
                    // Throwing before the assignment leaves the previous name in place.
                    throw new Exception("render group name allow upto 50 characters");
                }
                _name = value; 
            }
        }
        private string _displayName;
        [Column(Name = "rdrGrpDisplayName", CanBeNull = false)]
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }
        private string _description;
        [Column(Name = "rdrGrpDescription")]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        private string _helpText;
        [Column(Name = "rdrGrpHelpText")]
        public string HelpText
        {
            get { return _helpText; }
            set { _helpText = value; }
        }
        private int? _order;
        /// <summary>
        /// Nullable, so a group may have no display order.
        /// </summary>
        [Column(Name = "rdrGrpDisplayOrder")]
        public int? Order
        {
            get { return _order; }
            set { _order = value; }
        }
        private int? _idParentGroup;
        /// <summary>
        /// A nullable int column; this class declares no association on it.
        /// </summary>
        [Column(Name = "idRdrGrpParent")]
        public int? IdParentGroup
        {
            get { return _idParentGroup; }
            set { _idParentGroup = value; }
        }
        private Guid _guid;
        [Column(Name = "guidRenderGroup")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
         private MetadataState _deploymentState;
         /// <summary>
         /// MetadataState value stored in the dplyRenderGroup column; the setter accepts any value.
         /// </summary>
         [Column(Name = "dplyRenderGroup")]
        public MetadataState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        /// <summary>
        /// Not initialized here, so LocalizationResources returns null until the setter or a load
        /// assigns a list.
        /// </summary>
        private List<LocalizationResourceMDData> _localizationresources;
         /// <summary>
        /// Localization of names and descriptions of the business model
        /// </summary>
        [Association(ThisKey = "idRenderGroup", OtherKey = "idSurrogateKey")]
        public List<LocalizationResourceMDData> LocalizationResources
        {
            get
            {
                return _localizationresources;
            }
            set
            {
                _localizationresources = value;
            }
        }
        #endregion
    }
}
