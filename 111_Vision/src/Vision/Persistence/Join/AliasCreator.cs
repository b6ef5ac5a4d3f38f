using System;
namespace Vision.Persistence.Join
{
    /// <summary>
    /// Sequence of aliases to differentiate tables with same name
    /// </summary>
    public class AliasCreator
    {
		private char current;
        private char last;
        /// <summary>
        /// Aliases run a, b, c and so on; after 'z' the next char is '{', so the sequence is only
        /// letters for 26 calls.
        /// </summary>
        private char first = 'a';

        /// <summary>
        /// Creates a new instance
        /// </summary>
        public AliasCreator()
        {
            current = first;
        }

        /// <summary>
        /// Gets the next value of the sequence
        /// </summary>
        /// <returns>String alias</returns>
        public string GetNext()
        {
            // GetLast returns the value given out by the latest GetNext; before any call it is
            // '\0'.
            last = current;
            current++;
            return last.ToString();
        }

        /// <summary>
        /// Gets the last value of the sequence
        /// </summary>
        /// <returns>String alias</returns>
        public string GetLast()
        {
            return last.ToString();
        }

        /// <summary>
        /// Gets the main alias of all the squences for a relationship
        /// </summary>
        /// <returns>String alias</returns>
        public string GetMainAlias()
        {
            // Always 'a', which is also the first value GetNext returns.
            return first.ToString();
        }
    }
}
