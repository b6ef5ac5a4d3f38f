namespace PrireNor.PL.PersistenceEngine.Join
{
    /// <summary>
    /// Auto alias generator from character a to z
    /// </summary>
    public class AliasCreator
    {
        private char current;
        private char last;
        private char first = 'a';
    
        /// <summary>
        /// The alias creator constructor
        /// </summary>
        public AliasCreator()
        {
            current = first;
        }

        /// <summary>
        /// Gets next character as alias
        /// </summary>
        /// <returns>Next character as string</returns>
        public string GetNext()
        {
            // Each call hands out the current letter and advances: a, b, c in turn. GetLast
            // repeats the letter just handed out.
            last = current;
            current++;
            return last.ToString();
        }

        /// <summary>
        /// Gets last character as alias
        /// </summary>
        /// <returns>Last character as string</returns>
        public string GetLast()
        {
            return last.ToString();
        }

        /// <summary>
        /// Gets the first character as alias
        /// </summary>
        /// <returns>First character as string</returns>
        public string GetMainAlias()
        {
            // This is the same letter the first GetNext returns.
            return first.ToString();
        }
    }
}
