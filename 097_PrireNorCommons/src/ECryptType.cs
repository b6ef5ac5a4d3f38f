/*
 * Lists the cryptography format versions; each one except NONE carries a DescriptionAttribute text
 * prefix, and CRYPT_5_PRIRENOR is marked Obsolete, so using it draws a compiler warning.
 */
using System.ComponentModel;

namespace PrireNor.Commons
{
    /// <summary>
    /// Defines the type of using cryptography.
    /// </summary>
    public enum ECryptType
    {
        NONE = -1,

        [Description("CRYPT.1.PRIRENOR:")]
        CRYPT_1_PRIRENOR = 1,

        [Description("CRYPT.2.PRIRENOR:")]
        CRYPT_2_PRIRENOR = 2,

        [Description("CRYPT.3.PRIRENOR:")]
        CRYPT_3_PRIRENOR = 3,

        [Description("CRYPT.4.PRIRENOR:")]
        CRYPT_4_PRIRENOR = 4,

        [Description("CRYPT.5.PRIRENOR:")]
        [System.Obsolete("Keep this version for backward compatibility")]
        CRYPT_5_PRIRENOR = 5,
    }
}
