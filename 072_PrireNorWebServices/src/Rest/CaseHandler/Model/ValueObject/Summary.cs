/*
 * Abstract base holding the common descriptive fields of a summary: id, description, name, display
 * name, help text and help URL. Subclasses such as ProcessSummary add their own ids. None of the
 * accessors transform or check their values.
 */
namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    public abstract class Summary
    {
        private string _description;
        private string _displayName;
        private string _helpText;

        /// <summary>
        /// Id defaults to 0 when never assigned; the string fields default to null.
        /// </summary>
        private int _id;
        private string _name;
        private string _urlHelp;

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        public string HelpText
        {
            get { return _helpText; }
            set { _helpText = value; }
        }

        /// <summary>
        /// The public name HelpURL is backed by the field _urlHelp; both accessors are direct
        /// pass-throughs.
        /// </summary>
        public string HelpURL
        {
            get { return _urlHelp; }
            set { _urlHelp = value; }
        }
    }
}
