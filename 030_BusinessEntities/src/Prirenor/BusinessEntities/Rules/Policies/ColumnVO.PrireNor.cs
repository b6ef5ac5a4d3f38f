using System;
namespace PrireNor.BusinessEntities.Rules.Policies
{
    [Serializable]
    public class GenericColumnVO
    {
        #region Attributes

        protected int order;
        public int Order
        {
            get { return order; }
            set { order = value; }
        }

        /// <summary>
        /// Gets or sets the column width
        /// </summary>
        protected int width;
        public int Width
        {
            get { return width; }
            set { width = value; }
        }
        #endregion

        #region Public members

        public GenericColumnVO(int order, int width)
        {
            this.order = order;
            this.width = width;
        }
        #endregion
    }

    /// <summary>
    /// Allows assign to every Column of a Decision Table a Variable.
    /// </summary>
    [Serializable]
    public class ColumnVO : GenericColumnVO
    {
        #region Attributes

        /// <summary>
        /// Definition to be included in the column
        /// </summary>
        private DefinitionVO definition;
        public DefinitionVO Definition
        {
            get{ return definition; }
        }

        /// <summary>
        /// Function to be included in the column
        /// </summary>
        private FunctionVO function;
        public FunctionVO Function
        {
            get {return function ;}
        }

        /// <summary>
        /// Gets the column name, taken from the definition or the function
        /// </summary>
        public string Name
        {
            get
            {
                if(this.definition != null)
                {
                    return this.definition.DisplayName;
                }
                else
                {
                    // A column with neither definition nor function throws here.
                    return this.function.Name;
                }
            }
        }
        
        public EDestinationUse Use
        {
            get
            {
                if (this.definition != null)
                {
                    return this.definition.Use;
                }
                // Function columns always count as Set.
                return EDestinationUse.Set;
            }
        }
#endregion

        #region Public members

        /// <summary>
        /// Creates a new object with a definition
        /// </summary>
        public ColumnVO(int order, int width, DefinitionVO definition) : base( order, width)
        {
            this.definition = definition;
        }

        /// <summary>
        /// Creates a new ColumnVO object for the specified Function object
        ///</summary>
        ///<param name="order"> ColumnVO order gets or sets the column Order</param>
        ///<param name="width"> ColumnVO width gets or sets the column width</param>
        ///<param name="function"> ColumnVO function gets or sets the Function object for the ColumnVO</param>
        public ColumnVO(int order, int width, FunctionVO function)
            : base( order, width)
        {
            this.function = function;
        }
        #endregion
    }
}
