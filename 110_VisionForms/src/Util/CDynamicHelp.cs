using System.Windows.Forms;

namespace Vision.Util.String
{
    /// <summary>
    /// Opens the help of a topic: a help file path or URL is handed to the system help viewer.
    /// </summary>
    public static class CDynamicHelp
    {
        public static void ShowDynamicHelp(string sTopic)
        {
            if (string.IsNullOrEmpty(sTopic))
                return;
            Help.ShowHelp(null, sTopic);
        }
    }
}
