namespace Prirenor.Metadata.Workportal.Predefined
{
    /// <summary>
    /// The message codes of a theme image upload (072's ThemeHandlerFacade.GetFileData sends them
    /// as ints).
    /// </summary>
    public enum PredefinedThemeResponses
    {
        FileUploadSuccess,
        FileTooBig,
        FileTypeNotValid
    }
}
