namespace PrireNor.Defs
{
    /// <summary>
    /// Summary description for CListaDetalle.
    /// </summary>
    public class CListaDetalle
    {

        /// <summary>
        /// Placeholder text for derived list controls when there are no items.
        /// </summary>
        protected const string NO_ITEMS = "---";

        public CListaDetalle()
        {
        }
    }
}
