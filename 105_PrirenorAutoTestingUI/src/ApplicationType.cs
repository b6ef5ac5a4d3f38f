/*
 * Defines an enum with two application kinds: Console and Windows.
 */
namespace Prirenor.AutoTesting.UI
{
    #region

    using System;

    #endregion

    /// <summary>
    ///     Application types
    /// </summary>
    public enum ApplicationType
    {
        Console,
        Windows
    }
}
