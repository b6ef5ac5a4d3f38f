using PrireNor.PAL;

namespace PrireNor.PAL
{
    /// <summary>
    /// An upload record that also carries the id of the template used to generate it.
    /// </summary>
    public interface ILetterUploadRecord : IFileUploadRecord
    {
        /// <summary>
        /// Return the id generation template (idTemplate)
        /// </summary>
        int getIdTemplate();

        /// <summary>
        /// Set the id generation template (idTemplate)
        /// </summary>
        void setIdTemplate(int idTemplate);
    }
}
