/*
 * Wraps regular expression matching: a generic match helper, and a matchExpressions call that
 * finds bracketed placeholders in text. Depending on the UseNewReplace setting, matchExpressions
 * uses either XPathMatches or MAIN_PATTERN. Both routes are exposed through the same Matches
 * iterator, whose hasNext must be called once before each nextValue.
 */
using System;
using System.Text.RegularExpressions;
using Prirenor.Settings;

namespace PrireNor.PAL.Util
{
	/// <summary> Helper class for standardize regular expressions methods
	///
	/// </summary>
	public class RegExpressions
	{
        /// <summary>
        /// Matches text between &lt; and &gt; made of name characters, where each part may be
        /// followed by a bracketed segment that can also hold spaces, quotes and comparison
        /// characters.
        /// </summary>
        private const string MAIN_PATTERN = "<([A-Za-z0-9.,\\:;_()#%/@]+(\\[*[A-Za-z0-9.,'\\:;_()#%/@ =<>!]*\\])?)+>";

        /// <summary>
        /// Read once, when the class is first used: the new method is chosen when the setting is
        /// missing or equals true, ignoring case.
        /// </summary>
        private static bool useNewReplaceMethod = CSettingsFactory.Settings["UseNewReplace"] == null ||
                                                 CSettingsFactory.Settings["UseNewReplace"].Equals("true", StringComparison.OrdinalIgnoreCase);

        private static Regex oldMethodRegex = new Regex(MAIN_PATTERN,RegexOptions.IgnoreCase|RegexOptions.Compiled);

		private static RegexOptions getRegexOptions(bool ignoreCase)
		{
			RegexOptions regOpt = RegexOptions.None;
			if (ignoreCase)
			{
				regOpt = RegexOptions.IgnoreCase;
			}
			return regOpt;
		}

		public static bool match(System.String text, System.String regularExpression, bool ignoreCase)
		{
			RegexOptions ro = getRegexOptions(ignoreCase);
			
			if (ro.Equals(RegexOptions.None))
			{
				return Regex.IsMatch(text, regularExpression);
			}
			else
			{
				return Regex.IsMatch(text, regularExpression, ro);
			}
		}

        public static Matches matchExpressions(ref String text)
        {
            Matches matches;

            if (useNewReplaceMethod)
            {
                matches = new Matches(new XPathMatches().matches(ref text));
            }
            else
            {
                matches = new Matches(oldMethodRegex.Matches(text));
            }
                
            return matches;
        }
		
		/// <summary> matches enumerator
		/// </summary>
		public class Matches
		{
			private System.Collections.IEnumerator matchEnum;
            private Boolean newMethod;
            private int position = -1;
            private System.Collections.Generic.List<String> iterCollection;
			
			public Matches(MatchCollection matchCollection)
			{
 				this.matchEnum = matchCollection.GetEnumerator();
                this.newMethod = false;
			}

            public Matches(System.Collections.Generic.List<String> data)
            {
                iterCollection = data;
                newMethod = true;
            }

			/// <summary>
			/// For a MatchCollection, hasNext advances the enumerator, so calling it twice skips a
			/// match. For a list it only compares position and does not move.
			/// </summary>
			public bool hasNext()
			{
                if (newMethod)
                {
                    return position < (iterCollection.Count - 1);
                }
                else
                {
                    return matchEnum.MoveNext();
                }
			}
			
			public System.String nextValue()
			{
                if (newMethod)
                {
                    // position starts at -1, so the first call returns element 0.
                    position++;
                    return iterCollection[position];
                }
                else
                {
                    return ((Match)matchEnum.Current).Value;
                }
			}
		}	
	}
}
