using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms
{
    /// <summary>
    /// Types of render in the form builder
    /// </summary>
    public enum RenderType
    {
        /// <summary>
        /// don't show a control.
        /// </summary>
        None = 0,
        /// <summary>
        /// one line
        /// </summary>
        Text = 1,
        /// <summary>
        /// multiple lines.
        /// </summary>
        TextEx = 2,
        /// <summary>
        /// Intended for options.
        /// </summary>
        Combo = 3,
        /// <summary>
        /// Always have options.
        /// </summary>
        Radio = 4,
        /// <summary>
        ///  Intended for booleans.
        /// </summary>
        Check = 5,
        /// <summary>
        /// Members from here on carry no summary; the explicit numbers are the contract, so new
        /// members take new numbers instead of reusing one.
        /// </summary>
        Date = 6,
        Hidden = 7,
        Numeric = 8,
        Money = 9,
        YesNo = 10,
        /// <summary>
        /// Intended for textBox with options -Text
        /// </summary>
        ComboInput = 11,
        /// <summary>
        /// This is for files.
        /// </summary>
        Upload = 12,
        DateTime = 13,
        Link = 14,
        Letter = 15,
        ComboFavorites = 16,
        ComboDynamic = 17,
        Form = 18,
        JoinSearchField = 19,
        JoinSearchNumber = 20,
        Label = 21,
        JoinSearchDialog = 22,

        JoinGrid = 23,
        InternalField = 24,
        Button = 25,
        SearchList = 26,
        Association = 27,

        /// <summary>
        /// UserField is the only negative value and sits apart from the sequence from 0 upward, so
        /// a range check like value &gt;= 0 excludes it.
        /// </summary>
        UserField = -1
    }
}
