/*
 * Names the encryption kinds. Each description is the text prefix written before data encrypted
 * with that kind, and NONE means no recognised prefix.
 */
using System.ComponentModel;

namespace Prirenor.Crypto
{
    public enum ECryptType
    {
        NONE = -1,

        [DescriptionAttribute("CRYPT.1:")]
        CRYPT_1 = 1,

        [DescriptionAttribute("CRYPT.2:")]
        CRYPT_2 = 2,
        [DescriptionAttribute("CRYPT.3:")]
        CRYPT_3 = 3,
        [DescriptionAttribute("CRYPT.4:")]
        CRYPT_4 = 4
    }
}
