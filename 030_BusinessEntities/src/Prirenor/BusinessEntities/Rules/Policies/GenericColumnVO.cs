namespace Prirenor.BusinessEntities.Rules.Policies
{
    /// <summary>
    /// Base class for a column in a conditions table
    /// </summary>
    [System.Serializable]
    public class GenericColumnVO
    {
        /// <summary>
        /// Order and width are stored as given, with no range check.
        /// </summary>
        protected int order;
        protected int width;

        /// <summary>
        /// Constructor that initializes the order and width of a column
        /// </summary>
        /// <param name="order">Order</param>
        /// <param name="width">Width</param>
        public GenericColumnVO(int order, int width)
        {
            // The values are taken as given; any ordering or sizing rules belong to the table that
            // owns the columns.
            this.order = order;
            this.width = width;
        }
        //-------------------------------------------------//

        /// <summary>
        /// Property Order
        /// </summary>
        public int Order
        {
            get
            {
                return this.order;
            }
            set
            {
                this.order = value;
            }
        }

        /// <summary>
        /// Property Width
        /// </summary>
        public int Width
        {
            get
            {
                return this.width;
            }
            set
            {
                this.width = value;
            }
        }
    }
}
