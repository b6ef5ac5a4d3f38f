namespace PrireNor.PM.BusinessEntities.Documentation
{
    /// <summary>
    /// An enumeration that contains the possible extended attribute types.
    /// </summary>
    public enum ExtendedAttributeType
    {
        /// <summary>
        /// Long text property.
        /// </summary>
        LongText,
        /// <summary>
        /// Text property.
        /// </summary>
        Text,
        /// <summary>
        /// Numeric property.
        /// </summary>
        Number,
        /// <summary>
        /// Date property.
        /// </summary>
        Date,
        /// <summary>
        /// Image property.
        /// </summary>
        Image,
        /// <summary>
        /// Combo box property.
        /// </summary>
        Combo,
        /// <summary>
        /// Radio button property.
        /// </summary>
        Radio,
        /// <summary>
        /// Check box property.
        /// </summary>
        Check,
        /// <summary>
        /// Embedded file property.
        /// </summary>
        FileEmbedded,
        /// <summary>
        /// Linked file property.
        /// </summary>
        FileLinked,
        /// <summary>
        /// Link property.
        /// </summary>
        Link,
        /// <summary>
        /// Table property.
        /// </summary>
        Table,
        ExternalFile,
        File,
        ImagePath,
        Imported,
        ShortText,
        Simple,
        UploadFile,

        // Added: the attribute kinds the custom property editors of PrireNor.PM.UI.Controls name.
        Attachment,
        AttachmentLinkedImage,
        Attachments,
        AttachmentsNotLinked,
        CheckBoxes,
        CheckList,
        Choice,
        Document,
        EDropdown,
        EGridEditor,
        EListEditor,
        ETableEditor,
        ElementSelector,
        FileAttachment,
        Hyperlink,
        List,
        ManyOption,
        MultipleTextLarge,
        MultipleTextSmall,
        NumberEditor,
        OneOption,
        Options,
        RadioButtons,
        Selection,
        SelectionUserDefined,
        SimpleText,
        Url,
    }
}
