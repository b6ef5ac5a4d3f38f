using System;
using System.Security.Permissions;
using System.Windows.Forms;

namespace PrireNor.PM.BusinessLogic.Documentation
{
    /// <summary>
    /// Word output: the document XML the XMLGenerator builds, laid out as a Word document from the
    /// selected template by Aspose.Words. Aspose.Words is a stand-in here (its License only), so Close
    /// builds the XML and then reports that no Word document can be written.
    /// </summary>
    public class WordGenerator : XMLGenerator
    {
        private readonly Form _parentForm;

        public WordGenerator(Form parentForm)
        {
            _parentForm = parentForm;
        }

        /// <summary>
        /// Form that owns the dialogs of the Word run.
        /// </summary>
        public Form ParentForm
        {
            get { return _parentForm; }
        }

        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public override void Close()
        {
            base.Close();
            throw new NotSupportedException("Word documents are written by Aspose.Words, which is not installed.");
        }
    }
}
