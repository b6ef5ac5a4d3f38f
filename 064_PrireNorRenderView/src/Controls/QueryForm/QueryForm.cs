/*
 * Query-form field types are built by subclassing form controls and adding the QFControl
 * properties, so each field keeps its base control's behaviour and also carries an output-column
 * order and an output-check flag. All members are auto-properties with no logic, so values are
 * stored exactly as assigned.
 */
using System;

namespace PrireNor.Render.Controls.QueryForm
{
    /// <summary>
    /// Field of a query form: the order of its column in the output and whether it may be checked
    /// as an output column.
    /// </summary>
    public interface QFControl
    {
        /// <summary>
        /// Nothing here checks this value, so duplicate or negative orders across fields are kept
        /// as given.
        /// </summary>
        int OutputOrder { get; set; }
        bool IsAllowedOutputCheck { get; set; }
    }

    /// <summary>
    /// Query-form field wrapping a control of the form.
    /// </summary>
    [Serializable]
    public class QFInternalField : GenericControl
    {
        /// <summary>
        /// Holds another control by reference; this class does not implement QFControl, so it has
        /// no output order of its own.
        /// </summary>
        public GenericControl InternalControl { get; set; }
    }

    [Serializable]
    public class QFText : Text, QFControl
    {
        public int OutputOrder { get; set; }
        public bool IsAllowedOutputCheck { get; set; }
        public int SearchType { get; set; }
    }

    [Serializable]
    public class QFDate : Date, QFControl
    {
        public int OutputOrder { get; set; }
        public bool IsAllowedOutputCheck { get; set; }
        public int RangeType { get; set; }
    }

    [Serializable]
    public class QFNumeric : Numeric, QFControl
    {
        public int OutputOrder { get; set; }
        public bool IsAllowedOutputCheck { get; set; }
        public int RangeType { get; set; }
    }

    /// <summary>
    /// Adds no members, so a type check against QFNumeric also matches money fields.
    /// </summary>
    [Serializable]
    public class QFMoney : QFNumeric
    {
    }

    [Serializable]
    public class QFCheck : Check, QFControl
    {
        public int OutputOrder { get; set; }
        public bool IsAllowedOutputCheck { get; set; }
    }

    [Serializable]
    public class QFYesNo : YesNo, QFControl
    {
        public int OutputOrder { get; set; }
        public bool IsAllowedOutputCheck { get; set; }
    }

    [Serializable]
    public class QFJoinSearchDialog : JoinSearchDialog, QFControl
    {
        public int OutputOrder { get; set; }
        public bool IsAllowedOutputCheck { get; set; }
    }

    [Serializable]
    public class QFList : List, QFControl
    {
        public int OutputOrder { get; set; }
        public bool IsAllowedOutputCheck { get; set; }
    }
}
