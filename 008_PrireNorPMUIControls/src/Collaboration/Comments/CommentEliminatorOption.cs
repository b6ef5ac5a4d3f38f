namespace PrireNor.PM.UI.Controls.Collaboration.Comments
{
    /// <summary>
    /// Whose comments the comment eliminator deletes.
    /// </summary>
    public enum CommentEliminatorOption
    {
        /// <summary>The current user's comments.</summary>
        Mine,
        /// <summary>The comments of every user of the model.</summary>
        AllUsers
    }

    /// <summary>
    /// How old the comments the eliminator deletes must be.
    /// </summary>
    public enum CommentEliminatorTime
    {
        LastWeek,
        LastTwoWeeks,
        LastMonth,
        LastThreeMonths,
        /// <summary>Every comment, whatever its age.</summary>
        All
    }
}
