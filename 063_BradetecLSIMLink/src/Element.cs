namespace Bradetec.LSIM.Link
{
    /// <summary>
    /// Name and data of one element, as reported by native callbacks.
    /// </summary>
    public class Element
    {
        /// <summary>
        /// Gets/ sets the element name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets/ sets the element data
        /// </summary>
        public string Data { get; set; }
    }
}
