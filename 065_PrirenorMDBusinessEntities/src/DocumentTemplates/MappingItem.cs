using Prirenor.MD.Catalog;

namespace Prirenor.MD.BusinessEntities.DocumentTemplates
{
    /// <summary>
    /// Class that stores the properties for a link between a 'from' field and a 'to' field
    /// </summary>
    public class MappingItem
    {
        /// <summary>
        /// Gets or sets the from field.
        /// </summary>
        /// <value>The from field.</value>
        public MappingFieldFrom FromField { get; set; }

        /// <summary>
        /// Gets or sets the to field.
        /// </summary>
        /// <value>To field.</value>
        public MappingFieldTo ToField { get; set; }

        /// <summary>
        /// Id of the Function to apply from Prirenor side
        /// </summary>
        public int IdFunction { get; set; }

        /// <summary>
        /// Gets or sets the special function value.
        /// </summary>
        /// <value>
        /// The special function value.
        /// </value>
        public string SpecialFunctionValue { get; set; }

        /// <summary>
        /// Gets or sets the special function.
        /// </summary>
        /// <value>
        /// The special function.
        /// </value>
        public string SpecialFunction { get; set; }

        /// <summary>
        /// Id of the Function to apply from Template side
        /// </summary>
        public int IdFunctionTo { get; set; }

        /// <summary>
        /// Gets or sets the special function value.
        /// </summary>
        /// <value>
        /// The special function value.
        /// </value>
        public string SpecialFunctionValueTo { get; set; }

        /// <summary>
        /// Gets or sets the special function.
        /// </summary>
        /// <value>
        /// The special function.
        /// </value>
        public string SpecialFunctionTo { get; set; }

        /// <summary>
        /// Gets or sets from position.
        /// </summary>
        public string FromPosition { get; set; }

        /// <summary>
        ///Gets or sets to position.
        /// </summary>
        public string ToPosition { get; set; }

        /// <summary>
        /// Gets or sets the value of the function xpath.
        /// </summary>
        public XpathElement FunctionXpath { get; set; }

        /// <summary>
        /// Gets or sets the value of the function xpath to.
        /// </summary>
        public XpathElement FunctionXpathTo { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MappingItem"/> class.
        /// </summary>
        public MappingItem()
        {
            // Every field starts empty; -1 marks "no function" on both sides.
            this.FromField = null;
            this.ToField = null;
            this.IdFunction = -1;
            this.SpecialFunctionValue = null;
            this.SpecialFunction = null;

            this.IdFunctionTo = -1;
            this.SpecialFunctionValueTo = null;
            this.SpecialFunctionTo = null;
            this.FromPosition = null;
            this.ToPosition = null;
            this.FunctionXpath = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MappingItem"/> class.
        /// </summary>
        /// <param name="fromField">From field.</param>
        /// <param name="toField">To field.</param>
        public MappingItem(MappingFieldFrom fromField, MappingFieldTo toField)
        {
            // The -1 function ids mean no function is applied on either side.
            this.FromField = fromField;
            this.ToField = toField;
            this.IdFunction = -1;
            this.SpecialFunctionValue = null;
            this.SpecialFunction = null;

            this.IdFunctionTo = -1;
            this.SpecialFunctionValueTo = null;
            this.SpecialFunctionTo = null;
            this.FromPosition = null;
            this.ToPosition = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MappingItem"/> class.
        /// </summary>
        /// <param name="fromField">From field.</param>
        /// <param name="toField">To field.</param>
        /// <param name="idFunctionFrom">Function to be applied when generating the document from Prirenor.</param>
        /// <param name="specialFunctionFrom">Special function defined by user.</param>
        /// <param name="specialFunctionValueFrom">Value defined by user in the special function.</param>
        /// <param name="idFunctionTo">Function to be applied when generating the document from Template.</param>
        /// <param name="specialFunctionTo">Special function defined by user.</param>
        /// <param name="specialFunctionValueTo">Value defined by user in the special function.</param>
        /// <param name="fromPosition">The position to add from.</param>
        /// <param name="toPosition">The position to add to.</param>
        public MappingItem(MappingFieldFrom fromField, MappingFieldTo toField, int idFunctionFrom, 
            string specialFunctionFrom, string specialFunctionValueFrom, int idFunctionTo, 
            string specialFunctionTo, string specialFunctionValueTo, string fromPosition, string toPosition)
        {
            // FunctionXpath and FunctionXpathTo are not set by any constructor and stay null.
            this.FromField = fromField;
            this.ToField = toField;
            this.IdFunction = idFunctionFrom;
            this.SpecialFunctionValue = specialFunctionValueFrom;
            this.SpecialFunction = specialFunctionFrom;

            this.IdFunctionTo = idFunctionTo;
            this.SpecialFunctionValueTo = specialFunctionValueTo;
            this.SpecialFunctionTo = specialFunctionTo;

            this.FromPosition = fromPosition;
            this.ToPosition = toPosition;
        }
    }
}
