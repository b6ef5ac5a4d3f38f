namespace testDefaultBrowser
{
    /// <summary>
    /// Numeric values are kept explicit because they match the order the Windows association query
    /// expects.
    /// </summary>
    public enum ASSOCIATIONLEVEL
    {
        /// <summary>AL_MACHINE : Returns determined by checking for the progId at HKLM  </summary>
        AL_MACHINE      = 0,

        /// <summary>AL_EFFECTIVE : Returns determined by checking for the progId at HKLM then checks for  
        ///                         overrides at HKCU - most useful setting</summary>
        AL_EFFECTIVE    = 1,

        /// <summary>AL_USER : Returns determined by checking for the progId at HKCU</summary>
        AL_USER         = 2
    }


    /// <summary>
    /// Chooses what kind of key the default handler is looked up by; values stay fixed at zero to
    /// three.
    /// </summary>
    public enum ASSOCIATIONTYPE
    {
        /// <summary>AT_FILEEXTENSION : Search based on file extension such as .doc</summary>
        AT_FILEEXTENSION    = 0,

        /// <summary>AT_URLPROTOCOL : Search based on protocol such as HTTP or FTP</summary>
        AT_URLPROTOCOL      = 1,

        /// <summary>AT_STARTMENUCLIENT : Looking for the default client for an internet service</summary>
        /// <example>such as : The default mailto handler</example>
        AT_STARTMENUCLIENT  = 2,

        /// <summary>AT_MIMETYPE : Search based on MIME type such as text/plain</summary>
        AT_MIMETYPE         = 3
    }


}
