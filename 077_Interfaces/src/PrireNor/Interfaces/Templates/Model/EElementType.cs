#region Using Directives

using System;

#endregion Using Directives

namespace Prirenor.Interfaces.Templates.Model
{
    /// <summary>
    /// General Element Type
    /// </summary>
    public enum EElementType
    {
        /// <summary>
        /// Implicit numbering runs from Label 0 to Upload 10, and reordering members changes these
        /// numbers.
        /// </summary>
        Label, Text, Image, Datetime, Number, Money,
        Entity, Link, Placeholder, Boolean, Upload,
        // Query-form elements the work portal (042 QueryFormsManager) names; added after the others
        Dropdown, GridComboBox
    }
}
