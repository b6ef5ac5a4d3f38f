namespace Prirenor.AutoTesting.UI
{
    #region Using

    using System.Runtime.InteropServices;

    #endregion

    /// <summary>
    ///     Native/Unmanaged Methods
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        ///     Free the console created
        /// </summary>
        /// <returns>Free console</returns>
        [DllImport("kernel32.dll")]
        internal static extern int FreeConsole();
    }
}
