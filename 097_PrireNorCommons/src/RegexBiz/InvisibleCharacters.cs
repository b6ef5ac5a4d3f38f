using System;
using System.Text.RegularExpressions;

namespace PrireNor.Commons.RegexBiz
{
    public class InvisibleCharacters
    {

        //               \x00-\x1F      non-printable characters (00 to 31 in decimal)
        //               \x7F           non-printable character (127 in decimal)
        //               \u00A0         non-breaking space
        //               \u1680         ogham space mark     
        //               \u2000-\u200B  typographic spaces of various widths,                 
        //                \u180E        Mongolian vowel separator  
        //               \u2028-\u2029  unicode-specific line and paragraph breaks   
        //               \u202A-\u202E  unicode directional formatting  
        //               \u202F         Narrow no-break space  
        //               \u205F         Medium Mathematical space 
        //               \u3000         Ideographic space            
        //               \uFEFF         zero width no-break space              

        public static String RemoveInvisibleCharacters(String input) {

            if (input == null) {
                return null;
            }

            String result = Regex.Replace(input, @"[\x00-\x1F\x7F\u00A0\u1680\u180E\u2000\u2001\u2002\u2003\u2004\u2005\u2006\u2007\u2008\u2009\u200A\u200B\u2028\u2029\u202A\u202B\u202C\u202D\u202E\u202F\u205F\u3000\uFEFF]", String.Empty);

            return result;
        }

    }
}
