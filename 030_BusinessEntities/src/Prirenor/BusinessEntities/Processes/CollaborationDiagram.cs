/*
 * Maps a collaboration diagram to the BACOLLABDIAGRAM table: a named diagram with message
 * attributes held as bytes and an optional containing folder. Its processes are loaded through an
 * Association on their IdDiagram. Messages live only in memory, since that property has no mapping
 * attribute. Both list getters create an empty list on first read, so callers can add to them
 * without a null check.
 */
using System;
using System.Data.Linq.Mapping;
using System.Collections.Generic;

namespace Prirenor.BusinessEntities.Processes
{
    [Table(Name="BACOLLABDIAGRAM")]
    public class CollaborationDiagram
    {
        #region Variables
        private int _id;
        private string _name;
        private byte[] _messageAttributes;
        private int? _idContainingFolder;
        private MetadataState _deploymentState;
        /// <summary>
        /// A new diagram gets a random guid at construction, and loading from the table overwrites
        /// it with the stored guidCollabDiagram.
        /// </summary>
        private Guid _guid = System.Guid.NewGuid();

        private List<CollaborationMessage> _messages;
        private List<PrireNor.BusinessEntities.Processes.CollaborationProcess> _processes;
        private CollaborationFolder _containingFolder;
        #endregion

        #region Properties

        [Column(Name = "idCollabDiagram", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [Column(Name = "guidCollabDiagram")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        [Column(Name = "diagramName", CanBeNull = false)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [Column(Name = "messageAttribs")]
        public byte[] MessageAttributes
        {
            get { return _messageAttributes; }
            set { _messageAttributes = value; }
        }

        [Column(Name = "idContainingFolder")]
        public int? IdContainingFolder
        {
            get { return _idContainingFolder; }
            set { _idContainingFolder = value; }
        }

        [Column(Name = "dplyCollabDiagram")]
        public MetadataState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }


        /// <summary>
        /// Pairs IdContainingFolder with CollaborationFolder.Id, and a null IdContainingFolder
        /// matches no folder. Setting the folder object does not update IdContainingFolder, and
        /// setting the id does not update the object.
        /// </summary>
        [Association(ThisKey = "IdContainingFolder", OtherKey = "Id")]
        public CollaborationFolder ContainingFolder
        {
            get { return _containingFolder; }
            set { _containingFolder = value; }
        }

        /// <summary>
        /// Processes (pools) of the diagram; never null, as in the older form of this class (the only
        /// CollaborationProcess class is the older one).
        /// </summary>
        [Association(OtherKey = "IdDiagram")]
        public List<PrireNor.BusinessEntities.Processes.CollaborationProcess> Processes
        {
            get
            {
                if (_processes == null)
                {
                    _processes = new List<PrireNor.BusinessEntities.Processes.CollaborationProcess>();
                }
                return _processes;
            }
            set { _processes = value; }
        }

        #endregion

        /// <summary>
        /// This property has no Column or Association attribute, so LINQ to SQL neither loads nor
        /// saves these messages. As with Processes, if null is assigned through the setter, the
        /// next read replaces it with a new empty list.
        /// </summary>
        public List<CollaborationMessage> Messages
        {
            get
            {
                if (_messages == null)
                {
                    _messages = new List<CollaborationMessage>();
                }
                return _messages;
            }
            set { _messages = value; }
        }
    }
}
