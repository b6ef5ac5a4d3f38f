/*
 * Maps one RENDEREX row, which carries an XML string for a Render; Render.RenderEx joins Render.Id
 * to IdRender and exposes a single RenderEx rather than a list.
 */
using System;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Forms
{
    [TableAttribute(Name = "RENDEREX")]
    public class RenderEx
    {
        private int _id;
        private int _idRender;
        private string _xml;
        private Guid _guid;
        private MetadataState _deploymentState;

        [ColumnAttribute(Name = "idRenderEx", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// A foreign key to Render.Id, separate from this row's own generated Id.
        /// </summary>
        [ColumnAttribute(Name = "idRender")]
        public int IdRender
        {
            get { return _idRender; }
            set { _idRender = value; }
        }

        /// <summary>
        /// A plain string; nothing here parses or checks the XML.
        /// </summary>
        [ColumnAttribute(Name = "rdrXML")]
        public string Xml
        {
            get { return _xml; }
            set { _xml = value; }
        }

        [ColumnAttribute(Name = "guidRenderex")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        [ColumnAttribute(Name = "dplyRenderEx")]
        public MetadataState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }
    }
}
