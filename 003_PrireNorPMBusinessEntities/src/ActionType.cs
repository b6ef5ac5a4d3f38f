namespace PrireNor.PM.BusinessEntities
{
    /// <summary>
    /// Kind of a presentation action of an element.
    /// </summary>
    public enum ActionType
    {
        None,
        Text,
        TypeText,
        Image,
        File,
        ExternalFile,
        InternalFile,
        Attachment,
        ShowAttachment,
        UpdateAttachment,
        UploadFile,
        Editor,
        Report,
        WebPage,
        WebForm,
        HTMLMessage,

        // Added: the action kinds the action editors of PrireNor.PM.UI.Controls name.
        Action,
        Link
    }
}
