/*
 * Carries one piece of policy documentation: an attachment held as a MemoryStream, its file name,
 * RTF text, and either an integer id or a Guid. Each constructor fills the three content fields
 * and only one identifier. The other identifier keeps its default until it is set through its
 * property.
 */
using System;
using System.IO;
namespace PrireNor.BusinessEntities.Rules.Policies
{
    /// <summary>
    /// Value object that contains a Policy Documentation Info.
    /// </summary>
    [Serializable]
    public class PolicyDocumentationVO
    {
        /// <summary>
        /// Both constructors overwrite this initial null with their argument, which may itself be
        /// null, so readers of AttachmentFile must handle a missing attachment.
        /// </summary>
        private System.IO.MemoryStream attachmentFile = null;
        private string fileName;
        private string rtfDocumentation;
        /// <summary>
        /// Stays 0 when the Guid constructor is used, because only the int constructor assigns it.
        /// </summary>
        private int id = 0;

        /// <summary>
        /// id get/set.
        /// </summary>
        public int Id
        {
            get { return id; }
            set 
            { id = value; }
        }  

        /// <summary>
        /// RtfDocumentation get/set.
        /// </summary>
        public string RtfDocumentation
        {
            get { return rtfDocumentation; }
            set 
            { rtfDocumentation = value; }
        }  

        /// <summary>
        /// FileName get/set.
        /// </summary>
        public string FileName
        {
            get { return fileName; }
            set 
            { fileName = value; }
        }  

        /// <summary>
        /// AttachmentFile get/set.
        /// </summary>
        public MemoryStream AttachmentFile
        {
            get { return attachmentFile; }
            set 
            { attachmentFile = value; }
        }


        /// <summary>
        /// Stays Guid.Empty when the int constructor is used.
        /// </summary>
        private Guid _guid;
        /// <summary>
        /// Identifier of policy documentation
        /// </summary>
        public Guid Guid{
            get{ return _guid; }
            set{ _guid = value; }
        }

        /// <summary>
        /// Null until assigned through GuidParent; neither constructor sets it.
        /// </summary>
        private Nullable<Guid> _guidParent; 
        /// <summary>
        /// Identifier of policy item 
        /// </summary>
        public Nullable<Guid> GuidParent
        {
            get { return _guidParent; }
            set{ _guidParent = value; }
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public PolicyDocumentationVO(int idPolicyDocumentation, string fileName, 
            MemoryStream attachmentFile, string rtfDocumentation ) 
        {
            // The stream reference is stored as given, so the caller and this object share one
            // stream, including its read position.
            this.attachmentFile = attachmentFile;
            this.fileName = fileName;
            this.rtfDocumentation = rtfDocumentation;
            this.id = idPolicyDocumentation;
        }
        /// <summary>
        /// Constructor (Guid)
        /// </summary>
        public PolicyDocumentationVO(Guid guidPolicyDocumentation, string fileName,
            MemoryStream attachmentFile, string rtfDocumentation)
        {
            this.attachmentFile = attachmentFile;
            this.fileName = fileName;
            this.rtfDocumentation = rtfDocumentation;
            // Only the Guid is set here, so id stays 0.
            this._guid = guidPolicyDocumentation;
        }
        

    }
}
