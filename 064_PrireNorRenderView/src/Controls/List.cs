using System;
using System.Collections;

namespace PrireNor.Render.Controls
{
    /// <summary>
    /// How a list is shown.
    /// </summary>
    public enum EComboType
    {
        ComboBox,
        ComboIDescription,
        ComboRadio,
        Radio,
        RadioButton,
        Dynamic,
        Favorites
    }

    /// <summary>
    /// Control choosing one item of a list of values (ItemValueTO).
    /// </summary>
    [Serializable]
    public class List : Control
    {
        public EComboType RenderType { get; set; }
        public object Value { get; set; }
        public int Size { get; set; }
        public bool SubmitOnChange { get; set; }
        public bool Reversed { get; set; }
        public bool Vertical { get; set; }
        public ArrayList ListValues { get; set; }

        /// <summary>
        /// The columns shown for each item (ListColumn).
        /// </summary>
        public ArrayList ListColumns { get; set; }

        /// <summary>
        /// Attributes of the listed entity that are shown, ordered by, added and used as business
        /// key, with the data types (Prirenor.DA.Defs.EDataType values) of the shown ones.
        /// </summary>
        public string DisplayAttrib { get; set; }
        public string OrderAttrib { get; set; }
        public string AdditionalAttrib { get; set; }
        public string BusinessAttribute { get; set; }
        public int DisplayDataType { get; set; }
        public int AdditionalDataType { get; set; }
        public int BusinessAttributeDataType { get; set; }
    }

    [Serializable]
    public class DynamicCombo : List
    {
    }

    [Serializable]
    public class FavoritesCombo : List
    {
    }
}
