/*
 * Describes a decision table column built on GenericColumnVO's order and width and bound to a
 * definition, a function, or both; the definition is preferred for name and use.
 */
namespace Prirenor.BusinessEntities.Rules.Policies
{
    /// <summary>
    ///   Summary description for ColumnVO.
    /// </summary>
    [System.Serializable]
    public class ColumnVO : GenericColumnVO
    {
        private DefinitionVO definition;
        private FunctionVO function;

        public ColumnVO(int order, int width, DefinitionVO definition) : base(order, width)
        {
            this.definition = definition;
        }

        public ColumnVO(int order, int width, FunctionVO function) : base(order, width)
        {
            this.function = function;
        }

        public ColumnVO(int order, int width, FunctionVO function, DefinitionVO definition) : base(order, width)
        {
            this.function = function;
            this.definition = definition;
        }

        public DefinitionVO Definition
        {
            get { return definition; }
        }


        public FunctionVO Function
        {
            get { return function; }
        }

        /// <summary>
        /// Prefers the definition's display name; when no definition is set, function must be
        /// non-null or this throws.
        /// </summary>
        public string Name
        {
            get
            {
                if (definition != null)
                {
                    return definition.DisplayName;
                }
                return function.Name;
            }
        }

        /// <summary>
        /// A function-only column reports EDestinationUse.Set; a column with a definition returns
        /// the definition's own use.
        /// </summary>
        public EDestinationUse Use
        {
            get
            {
                if (definition != null)
                {
                    return definition.Use;
                }
                return EDestinationUse.Set;
            }
        }
    }
}
