using System.Web;

namespace PrireNor.Defs
{
    /// <summary>
    /// Define all common behavior for generated letters
    /// </summary>
    public interface ILetter
    {		
        /// <summary>
        /// Generates the HTML letter
        /// </summary>
        /// <param name="bEditable">Indicates if the letter it'll be editable</param>
        void GenerateLetter(bool bEditable);

        /// <summary>
        /// Gets the directory letter
        /// </summary>
        string DirLetter
        {
            // Directory where letters are kept.
            get;
        }

        /// <summary>
        /// Gets the template to used in the letter
        /// </summary>
        string Template
        {
            // Template used when GenerateLetter builds the HTML.
            get;
        }

    }
}
