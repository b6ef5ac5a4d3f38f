namespace Prirenor.BusinessEntities.Forms
{
    /// <summary>
    /// BPM - Core DisplayType
    /// Class enum Type for "DisplayType" node property
    /// </summary>
    public enum DisplayType
    {
        /// <summary>
        /// Both - Label & Value {1}
        /// </summary>
        Both = 1,
        /// <summary>
        /// Label {2}
        /// </summary>
        Label = 2,
        /// <summary>
        /// Value of Variable {3}
        /// </summary>
        Value = 3,
        /// <summary>
        /// Reversed - Label & Value {4}
        /// </summary>
        Reversed = 4,
        
        /// <summary>
        /// Label & Value, but must be vertical
        /// </summary>
        Vertical = 5,
        // Named by the legacy forms renderer (049).
        CaseLinks = 6,
        WorkflowDigram = 7
    }
}
