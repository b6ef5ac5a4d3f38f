/*
 * Holds the documentation attached to a policy item: an attachment stream, its file name, RTF
 * text, and either an integer id or a Guid, plus an optional parent Guid. The two constructors
 * differ only in which identifier they fill.
 */
namespace Prirenor.BusinessEntities.Rules.Policies
{
    using System;
    using System.IO;

    [Serializable()]
    public class PolicyDocumentationVO
    {
        /// <summary>
        /// Stored as the reference passed in, so the caller and this object share the same stream
        /// and its position.
        /// </summary>
        private MemoryStream attachmentFile;
        private string fileName;
        private string rtfDocumentation;
        private int id;
        private System.Guid _guid;
        private System.Guid? _guidParent;

        public System.Guid? GuidParent
        {
            get { return _guidParent; }
            set { _guidParent = value; }
        }


        public System.Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        public MemoryStream AttachmentFile
        {
            get
            {
                return this.attachmentFile;
            }
            set
            {
                this.attachmentFile = value;
            }
        }
        public string FileName
        {
            get
            {
                return this.fileName;
            }
            set
            {
                this.fileName = value;
            }
        }
        public string RtfDocumentation
        {
            get
            {
                return this.rtfDocumentation;
            }
            set
            {
                this.rtfDocumentation = value;
            }
        }
        public int Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="idPolicyDocumentation"></param>
        /// <param name="fileName"></param>
        /// <param name="attachmentFile"></param>
        /// <param name="rtfDocumentation"></param>
        public PolicyDocumentationVO(int idPolicyDocumentation, string fileName, MemoryStream attachmentFile, string rtfDocumentation)
        {
            // Fills the integer id only; Guid stays Guid.Empty until it is set through the
            // property.
            this.attachmentFile = attachmentFile;
            this.fileName = fileName;
            this.rtfDocumentation = rtfDocumentation;
            this.id = idPolicyDocumentation;
        }

        public PolicyDocumentationVO(System.Guid guidPolicyDocumentation, string fileName, MemoryStream attachmentFile, string rtfDocumentation)
        {
            // Fills the Guid only; Id stays 0 and GuidParent stays null until they are set.
            this.attachmentFile = attachmentFile;
            this.fileName = fileName;
            this.rtfDocumentation = rtfDocumentation;
            this._guid = guidPolicyDocumentation;
        }
    }
}
