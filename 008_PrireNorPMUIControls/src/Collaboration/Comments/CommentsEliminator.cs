using System.ComponentModel;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.Resources.UI.Controls;
using Infragistics.Win.UltraWinEditors;

namespace PrireNor.PM.UI.Controls.Collaboration.Comments
{
    public partial class CommentsEliminator : UserControl
    {
        /// <summary>
        /// Constructor from Designer
        /// </summary>
        public CommentsEliminator()
        {
            InitializeComponent();
            // FillOptions must run after InitializeComponent, because the combo editors are
            // created there.
            FillOptions();
        }

        /// <summary>
        /// Gets a value indicating if the comments should be deleted by user or the whole repository
        /// </summary>
        public CommentEliminatorOption Option
        {
            // This cast relies on every item's Tag holding the enum value. FillOptions selects an
            // item, so there is always a selection to read.
            get { return (CommentEliminatorOption)uceOption.SelectedItem.Tag; }
        }

        /// <summary>
        /// gets a value indicating the time to eliminate the comments
        /// </summary>
        public CommentEliminatorTime Time
        {
            get { return (CommentEliminatorTime)uceTime.SelectedItem.Tag; }
        }


        /// <summary>
        /// Fills the options for the comment eliminator like: all, my user, etc.
        /// </summary>
        private void FillOptions()
        {
            // Clearing first keeps a repeated call from duplicating the entries.
            uceOption.Items.Clear();
            uceOption.Items.Add(CommentEliminatorOption.Mine, PrireNor.PM.Resources.UI.Controls.CaptionStrings.CommentsEliminator_My).Tag = CommentEliminatorOption.Mine;
            uceOption.Items.Add(CommentEliminatorOption.AllUsers, PrireNor.PM.Resources.UI.Controls.CaptionStrings.CommentsEliminator_Users).Tag = CommentEliminatorOption.AllUsers;
            // The first item is the default. Reordering the items changes what is preselected.
            uceOption.SelectedIndex = 0;

            uceTime.Items.Clear();
            uceTime.Items.Add(CommentEliminatorTime.LastWeek, CaptionStrings.CommentsEliminator_OneWeek).Tag = CommentEliminatorTime.LastWeek;
            uceTime.Items.Add(CommentEliminatorTime.LastTwoWeeks, CaptionStrings.CommentsEliminator_TwoWeek).Tag = CommentEliminatorTime.LastTwoWeeks;
            uceTime.Items.Add(CommentEliminatorTime.LastMonth, CaptionStrings.CommentsEliminator_OneMonth).Tag = CommentEliminatorTime.LastMonth;
            uceTime.Items.Add(CommentEliminatorTime.LastThreeMonths, CaptionStrings.CommentsEliminator_ThreeMonth).Tag = CommentEliminatorTime.LastThreeMonths;
            // "All" is kept last, so the choices run from the most recent to the widest span.
            uceTime.Items.Add(CommentEliminatorTime.All, CaptionStrings.CommentsEliminator_EveryThing).Tag = CommentEliminatorTime.All;
            uceTime.SelectedIndex = 0;
        }
    }
}
