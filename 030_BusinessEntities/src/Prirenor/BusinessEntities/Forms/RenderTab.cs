/*
 * Maps one row of the RENDERTAB table through LINQ to SQL column attributes, each property backed
 * by a private field. None of the setters validate, so values are stored exactly as given.
 * LocalizationResources carries localized text rows for the tab.
 */
using System;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Globalization;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Forms
{
    [Table(Name = "RENDERTAB")]
    public class RenderTab
    {
        #region Properties
        private int _id;
        /// <summary>
        /// The database assigns this key on insert, and it is read back into the object afterwards.
        /// </summary>
        [Column(Name = "idRenderTab", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _name;
        /// <summary>
        /// Unlike RenderGroup.Name, this setter stores a name of any length. It also accepts null
        /// even though the column is marked CanBeNull = false.
        /// </summary>
        [Column(Name = "rdrTabName", CanBeNull = false)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        private string _displayName;
        [Column(Name = "rdrTabDisplayName", CanBeNull = false)]
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }
        private string _description;
        [Column(Name = "rdrTabDescription")]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        private string _helpText;
        [Column(Name = "rdrTabHelpText")]
        public string HelpText
        {
            get { return _helpText; }
            set { _helpText = value; }
        }
        private int? _displayOrder;
        /// <summary>
        /// Nullable, so a tab may have no display order.
        /// </summary>
        [Column(Name = "rdrTabDisplayOrder")]
        public int? DisplayOrder
        {
            get { return _displayOrder; }
            set { _displayOrder = value; }
        }
        private Guid _guid;
        [Column(Name = "guidRenderTab")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
        private MetadataState _deploymentState;
        /// <summary>
        /// MetadataState value stored in the dplyRenderTab column.
        /// </summary>
        [Column(Name = "dplyRenderTab")]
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
        /// Returns all the localization information related to the business model
        /// </summary>
        [Association(ThisKey = "idRenderTab", OtherKey = "idSurrogateKey")]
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
