/*
 * Carries the outcome of removing one smart folder: its id, whether the removal went through, and
 * an accompanying message.
 */
namespace PrireNor.Web.Services.Rest.SmartFoldersHandler.Model.ValueObject
{
    public class SmartFoldersRemoveResult
    {
        /// <summary>
        /// Gets or sets the id
        /// </summary>
        public int IdSmartFolder { get; set; }

        /// <summary>
        /// Returns a value indicating whether transaction was done
        /// </summary>
        public bool Done { get; set; }

        /// <summary>
        /// Returns the transaction associated message
        /// </summary>
        public string Message { get; set; }
    }
}
