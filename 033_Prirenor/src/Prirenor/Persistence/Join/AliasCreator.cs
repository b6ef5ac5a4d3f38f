namespace Prirenor.Persistence.Join
{
    /// <summary>
    /// Generates single-character table aliases, starting at 'a'
    /// and moving to the next character on each call.
    /// </summary>
    public class AliasCreator
    {
        /// <summary>
        /// The field first is never changed, so the main alias is always "a", whatever has been
        /// handed out.
        /// </summary>
        private char current;
        private char last;
        private char first = 'a';

        /// <summary>
        /// Constructor
        /// </summary>
        public AliasCreator()
        {
            current = first;
        }

        /// <summary>
        /// Get Next
        /// </summary>
        /// <returns>Returns the next alias to be used</returns>
        public string GetNext()
        {
            // For example, the first call returns "a" and the second returns "b". Calls keep
            // moving through the following characters with no wrap-around.
            last = current;
            current++;

            return last.ToString();
        }

        public string GetLast()
        {
            return last.ToString();
        }

        public string GetMainAlias()
        {
            return first.ToString();
        }

    }
}
