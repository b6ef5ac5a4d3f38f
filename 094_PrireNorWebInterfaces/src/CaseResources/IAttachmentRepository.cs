using System;
using PrireNor.Web.Interfaces.CaseResources.Model;

namespace PrireNor.Web.Interfaces.CaseResources
{
    /// <summary>
    /// Persists attachments and loads them by GUID.
    /// </summary>
    public interface IAttachmentRepository
    {
        /// <summary>
        /// Saves the specified attachment.
        /// </summary>
        /// <param name="attachment">The attachment.</param>
        void Save(Attachment attachment);

        /// <summary>
        /// Gets the specified id attachment.
        /// </summary>
        /// <param name="idAttachment">The id attachment.</param>
        /// <returns></returns>
        Attachment Get(Guid idAttachment);
    }
}
