using System;
using PrireNor.Web.Interfaces.CaseResources.Model;

namespace PrireNor.Web.Interfaces.CaseResources
{
    /// <summary>
    /// Stores and reads attachment contents on the file system.
    /// </summary>
    public interface IFileHelper
    {
        /// <summary>
        /// Reads the attachment from file system.
        /// </summary>
        /// <param name="idAttachment">The guid of the attachment</param>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        byte[] ReadFromFileSystem(Guid idAttachment, string fileName);

        /// <summary>
        /// Saves the attachment into file system.
        /// </summary>
        /// <param name="attachment">The attachment.</param>
        void SaveIntoFileSystem(Attachment attachment);
    }
}
