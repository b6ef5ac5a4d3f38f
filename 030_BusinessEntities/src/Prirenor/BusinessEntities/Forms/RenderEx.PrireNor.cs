#region "Imports"

using System.Data.Linq.Mapping;
using Vision.Defs;

#endregion "Imports"

namespace PrireNor.BusinessEntities.Forms
{
    /// <summary>
    /// Render ex entity
    /// </summary>
    [Table(Name = "RENDEREX")]
    public class RenderEx
    {
        #region "Private Fields"

        //Primary key
        private int _id;

        /// <summary>
        /// Holds extra XML for one render, linked back through IdRender.
        /// </summary>
        private int _idRender;
        private string _xml;
        private System.Guid _guid;

        private MetadataDeploymentState _deploymentState;

        #endregion "Private Fields"

        #region "Properties"

        /// <summary>
        /// Gets or sets the primary key.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        [Column(Name = "idRenderEx", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        /// <summary>
        /// Gets or sets the id render.
        /// </summary>
        /// <value>
        /// The id render.
        /// </value>
        [Column(Name = "idRender")]
        public int IdRender
        {
            get { return this._idRender; }
            set { this._idRender = value; }
        }

        /// <summary>
        /// Gets or sets the XML.
        /// </summary>
        /// <value>
        /// The XML.
        /// </value>
        [Column(Name = "rdrXML")]
        public string Xml
        {
            // Stored as text; nothing here parses or validates the XML.
            get { return this._xml; }
            set { this._xml = value; }
        }

        /// <summary>
        /// Gets or sets the GUID.
        /// </summary>
        /// <value>
        /// The GUID.
        /// </value>
        [Column(Name = "guidRenderex")]
        public System.Guid Guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }

        /// <summary>
        /// Gets or sets the state of the deployment.
        /// </summary>
        /// <value>
        /// The state of the deployment.
        /// </value>
        [Column(Name = "dplyRenderEx")]
        public MetadataDeploymentState DeploymentState
        {
            get { return this._deploymentState; }
            set { this._deploymentState = value; }
        }

        #endregion "Properties"
    }
}
